/*
 * Pairs a WPF data template with a case name and a handler type.
 */
using System;
using System.Windows;

namespace Zalvetor.Infrastructure.DataTemplatesInjection
{
    public class DataTemplateMetaData
    {
        public string Case { get; set; }
        public Type HandlerType { get; set; }
        public DataTemplate DataTemplate { get; set; }
    }
}
