/*
 * Lets XAML attach a FileOperationData to a button so that clicking the button asks the user for a
 * save path. Assigning the attached property runs OnButtonClickSet. That method subscribes a Click
 * handler, which opens a Windows Forms save dialog using the data's Filter and passes the chosen
 * path to the data's Command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace WPFComponents.BookMarks
{
    public class SaveButtonExtension
    {
        public static readonly DependencyProperty ButtonClickedProperty =
            DependencyProperty.RegisterAttached("ButtonClicked", typeof(FileOperationData), typeof(SaveButtonExtension),
                new FrameworkPropertyMetadata(null, OnButtonClickSet));


        public static FileOperationData GetButtonClicked(DependencyObject d)
        {
            return (FileOperationData)d.GetValue(ButtonClickedProperty);
        }


        public static void SetButtonClicked(DependencyObject d, FileOperationData value)
        {
            d.SetValue(ButtonClickedProperty, value);
        }

        /// <summary>
        /// Acts only when the target is a WPF Button and the new value is a FileOperationData;
        /// other targets and null are ignored. Handlers are only ever added, so each qualifying
        /// assignment subscribes one more handler.
        /// </summary>
        private static void OnButtonClickSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as System.Windows.Controls.Button;
            var exporterData = e.NewValue as FileOperationData;
            
            if (button != null && exporterData != null)
            {
                button.Click += (param, param2) =>
                {
                    var saveFile = new SaveFileDialog
                    {
                        Filter = exporterData.Filter
                    };

                    // Cancelling the dialog skips the command.
                    if (saveFile.ShowDialog() == DialogResult.OK)
                    {
                        exporterData.Command(saveFile.FileName);
                    }
                };
            }
        }
    }
}
