using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Common.Resources;
using ReportBase;
using WPFComponents.Reports.MultipleReportWindow.Data;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.Reports.MultipleReportWindow.ViewModels
{
    /// <summary>
    /// The options of one report format (its ConfigOptions), shown while the format is chosen.
    /// Saving the page keeps the values as the format's defaults.
    /// </summary>
    public class ReportOptionsPageVM : MultipleReportWizardPageVM
    {
        public ReportOptionsPageVM(ReportTypeInfo reportType)
        {
            ReportType = reportType;
            Options = reportType.ReportInstance.Select(o => new ConfigOptionVM(o)).ToList();
            foreach (var option in Options)
            {
                option.PropertyChanged += OnOptionChanged;
            }
            ReportType.PropertyChanged += OnReportTypeChanged;
        }

        public ReportTypeInfo ReportType { get; private set; }

        public IList<ConfigOptionVM> Options { get; private set; }

        public override string PageName
        {
            get { return ReportType.Name; }
        }

        public override string PageCategoryName
        {
            get { return ResourceService.GetString("WPFComponentsReportsReportWindowReportParameters"); }
        }

        /// <summary>
        /// Shown only for a chosen format that has options.
        /// </summary>
        public override bool IsVisible
        {
            get { return ReportType.Active && Options.Count > 0; }
        }

        public override bool IsValid
        {
            get { return Options.All(o => o.IsValid); }
        }

        internal override bool IsDirty
        {
            get { return ReportType.IsDirty; }
        }

        internal override void SavePage()
        {
            ReportType.SaveConfigs();
        }

        private void OnOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsValid")
                OnPropertyChanged("IsValid");
        }

        private void OnReportTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Active")
                OnPropertyChanged("IsVisible");
        }

        public override void Dispose()
        {
            ReportType.PropertyChanged -= OnReportTypeChanged;
            foreach (var option in Options)
            {
                option.PropertyChanged -= OnOptionChanged;
            }
        }
    }

    /// <summary>
    /// One report option for editing: a check box for a yes/no option, text otherwise. Text is
    /// turned back into the type of the option's default (a number stays a number); text that
    /// does not convert leaves the option unchanged and the row invalid.
    /// </summary>
    public class ConfigOptionVM : BaseVM
    {
        private readonly ConfigOption _option;
        private string _text;
        private bool _isValid = true;

        public ConfigOptionVM(ConfigOption option)
        {
            _option = option;
            _text = option.Value == null ? string.Empty : Convert.ToString(option.Value, CultureInfo.CurrentCulture);
        }

        public ConfigOption Option
        {
            get { return _option; }
        }

        public string Name
        {
            get { return _option.Name; }
        }

        public string Description
        {
            get { return string.IsNullOrEmpty(_option.Description) ? _option.Name : _option.Description; }
        }

        public bool IsBoolean
        {
            get { return ValueType == typeof(bool); }
        }

        public bool BoolValue
        {
            get { return _option.Value is bool && (bool)_option.Value; }
            set
            {
                if (BoolValue == value && _option.Value is bool)
                    return;
                _option.Value = value;
                OnPropertyChanged("BoolValue");
            }
        }

        public string TextValue
        {
            get { return _text; }
            set
            {
                if (_text == value)
                    return;
                _text = value;
                object converted;
                IsValid = TryConvert(value, out converted);
                if (IsValid)
                    _option.Value = converted;
                OnPropertyChanged("TextValue");
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            private set
            {
                if (_isValid == value)
                    return;
                _isValid = value;
                OnPropertyChanged("IsValid");
            }
        }

        private Type ValueType
        {
            get
            {
                var sample = _option.DefaultValue ?? _option.Value;
                return sample == null ? typeof(string) : sample.GetType();
            }
        }

        private bool TryConvert(string text, out object value)
        {
            var type = ValueType;
            value = null;
            if (type == typeof(string))
            {
                value = text;
                return true;
            }
            try
            {
                if (type.IsEnum)
                {
                    value = Enum.Parse(type, text, true);
                    return true;
                }
                value = Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
