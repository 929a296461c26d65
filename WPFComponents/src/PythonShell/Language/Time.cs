/*
 * Keeps a text value and the time of construction, and its Dispose does nothing.
 */
using System;

namespace WPFComponents.PythonShell.Language
{
    public class Time : IDisposable
    {
        private string _text;
        private DateTime _time = DateTime.Now;

        public Time(string text)
        {
            _text = text;
        }

        public void Dispose()
        {
            
        }
    }
}
