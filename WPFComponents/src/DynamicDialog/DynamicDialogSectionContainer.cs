/*
 * Builds a collapsible group of WinForms controls from the members of a section type, then moves
 * values between those controls and section objects. The constructor lays out one control for each
 * property or field marked with FieldAttribute, choosing the control from the member type and its
 * design attributes, and records each member together with its control. UpdateSectionObject later
 * reads every control and writes the value into every object of DynamicDialogSectionCollection.
 * ValidateSectionObject runs the first object's validation and marks the named controls with error
 * providers. Both methods rely on the member-to-control pairs built during construction.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Common.Resources;
using Components.TextBoxRestricted;
using WPFComponents.DynamicDialog.Design;
using Services.Logger;
using Services.Trace;
using Utils.Collections;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace WPFComponents.DynamicDialog
{
    internal class DynamicDialogSectionContainer : Components.CollapsibleGroupBox.CollapsibleGroupBoxControl
    {
        /// <summary>
        /// Left edge used when FieldAttribute gives no positive Left; the next two constants set
        /// where automatic stacking starts and the gap after each stacked control.
        /// </summary>
        private const int CONTROL_DEFAULT_LEFT = 10;
        private const int CONTROL_INITIAL_TOP = 20;
        private const int CONTROL_VERTICAL_SPACING = 5;

        /// <summary>
        /// Pairs each generated control with its member, in creation order; members that failed to
        /// get a control are absent.
        /// </summary>
        private readonly List<Pair<MemberInfo, Control>> _controls = new List<Pair<MemberInfo, Control>>();

        /// <summary>
        /// Error marks from the last validation, which are disposed and cleared at the start of the
        /// next one.
        /// </summary>
        private readonly List<ErrorProvider> _errorProviders = new List<ErrorProvider>();

        public DynamicDialogSectionContainer(string sectionName, Type sectionType)
        {
            Text = sectionName;
            Collapsed = false;

            // Controls are generated before the section collection exists; only
            // UpdateSectionObject and ValidateSectionObject use that collection.
            GenerateControls(sectionType);

            DynamicDialogSectionCollection = new DynamicDialogSectionCollection(sectionType);
        }

        private void GenerateControls(Type sectionType)
        {
            int top = CONTROL_INITIAL_TOP;
            // Height starts at the initial top, so a section type with no marked members yields a
            // group box 20 pixels high.
            int height = top;

            // Properties are laid out before fields, and both passes include non-public instance
            // members; top and height carry over from the first pass to the second.
            CreateControls(sectionType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), ref top, ref height);
            CreateControls(sectionType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), ref top, ref height);

            Height = height;
        }

        private void CreateControls(IEnumerable<MemberInfo> membersInfo, ref int top, ref int height)
        {

            foreach (MemberInfo memberInfo in membersInfo)
            {
                try
                {
                    // Members without FieldAttribute get no control, and when several are present
                    // only the first one is used.
                    object[] attributes = memberInfo.GetCustomAttributes(typeof(FieldAttribute), true);
                    if (attributes.Length > 0)
                    {
                        FieldAttribute fieldAttribute = (FieldAttribute)attributes[0];

                        RestrictionsAttribute restrictions = null;
                        object[] restrictionsAttributes = memberInfo.GetCustomAttributes(typeof(RestrictionsAttribute), true);
                        if (restrictionsAttributes.Length > 0)
                            restrictions = (RestrictionsAttribute)restrictionsAttributes[0];

                        Type propertyType;
                        if (memberInfo is PropertyInfo)
                            propertyType = ((PropertyInfo)memberInfo).PropertyType;
                        else if (memberInfo is FieldInfo)
                            propertyType = ((FieldInfo)memberInfo).FieldType;
                        else
                            throw new ArgumentException();

                        // If CreateControl throws, for instance for an unsupported member type,
                        // the member is neither paired nor added, and the catch below only traces
                        // it.
                        Control control = CreateControl(memberInfo, propertyType, fieldAttribute, restrictions);
                        _controls.Add(new Pair<MemberInfo, Control>(memberInfo, control));
                        // CreateControl marks a missing Top with -1; each stacked control moves
                        // top down by its height plus 5, e.g. a control 20 high placed at 20 puts
                        // the next one at 45.
                        if (control.Top < 0)     // If top is not defined we keep adding one by one
                        {
                            control.Top = top;
                            top += control.Height + CONTROL_VERTICAL_SPACING;
                        }

                        // Height tracks the lowest bottom edge plus spacing, including explicitly
                        // placed controls, e.g. a control at Top 100 with height 30 makes it 135.
                        if (control.Top + control.Height > height)
                            height = control.Top + control.Height + CONTROL_VERTICAL_SPACING;

                        Controls.Add(control);
                    }
                }
                catch (Exception e)
                {
                    TraceService.Trace(TraceLevel.Info, "Failed to process dynamic property: {0}", e.Message);
                }
            }
        }

        private static Control CreateControl(ICustomAttributeProvider memberInfo, Type memberType,
            FieldAttribute fieldAttribute, RestrictionsAttribute restrictions)
        {
            bool readOnly = false;
            // Each design attribute is optional; when absent, readOnly stays false, defaultValue
            // stays null and text stays empty.
            object[] readOnlyAttributes = memberInfo.GetCustomAttributes(typeof(Zalvetor.LegacyPlugins.DynamicDialog.Design.ReadOnlyAttribute), true);
            if (readOnlyAttributes.Length > 0)
            {
                var readOnlyAttribute = (Zalvetor.LegacyPlugins.DynamicDialog.Design.ReadOnlyAttribute)readOnlyAttributes[0];
                readOnly = readOnlyAttribute.IsReadOnly;
            }

            object defaultValue = null;
            object[] defaultValueAttributes = memberInfo.GetCustomAttributes(typeof(Zalvetor.LegacyPlugins.DynamicDialog.Design.DefaultValueAttribute), true);
            if (defaultValueAttributes.Length > 0)
            {
                var defaultValueAttribute = (Zalvetor.LegacyPlugins.DynamicDialog.Design.DefaultValueAttribute)defaultValueAttributes[0];
                defaultValue = defaultValueAttribute.Value;
            }

            string text = string.Empty;
            object[] textAttributes = memberInfo.GetCustomAttributes(typeof(Zalvetor.LegacyPlugins.DynamicDialog.Design.TextAttribute), true);
            if (textAttributes.Length > 0)
            {
                var textAttribute = (Zalvetor.LegacyPlugins.DynamicDialog.Design.TextAttribute)textAttributes[0];
                // The Text attribute holds a resource key, which is resolved to localized text
                // here.
                text = ResourceService.GetString(textAttribute.Text);
            }

            Control control;
            if (memberType == typeof(string))
            {
                // A read-only string is shown as an auto-sized label with the localized text. An
                // editable string becomes a restricted text box, with no initial text, when a
                // Restrictions attribute supplies allowed characters, and otherwise a plain text
                // box prefilled with that text.
                if (readOnly)
                    control = new Label { Text = text, AutoEllipsis = true, AutoSize = true, TextAlign = ContentAlignment.BottomLeft };
                else
                    control = restrictions != null ?
                        (Control)new TextBoxRestrictedControl(restrictions.AllowedChars) :
                        new TextBox { Text = text };
            }
            else if (memberType == typeof(int) || memberType == typeof(uint) || memberType == typeof(long) || memberType == typeof(ulong))
            {
                // Without a NumericRange attribute every integer member is limited to 0 through
                // 100, whatever its type's own range.
                int minValue = 0;
                int maxValue = 100;
                object[] rangeAttributes = memberInfo.GetCustomAttributes(typeof(WPFComponents.DynamicDialog.Design.NumericRangeAttribute), true);
                if (rangeAttributes.Length > 0)
                {
                    var rangeAttribute = (WPFComponents.DynamicDialog.Design.NumericRangeAttribute)rangeAttributes[0];
                    minValue = rangeAttribute.MinValue;
                    maxValue = rangeAttribute.MaxValue;
                }

                var numericUpDownControl = new NumericUpDown { Minimum = minValue, Maximum = maxValue };
                // A default is applied only when its runtime type matches the member type exactly,
                // e.g. an int member with a long default of 5 keeps the control's initial value. A
                // default outside the range makes NumericUpDown throw, and CreateControls then
                // drops the member.
                if (defaultValue != null)
                {
                    if (memberType == typeof(int) && defaultValue.GetType() == typeof(int))
                        numericUpDownControl.Value = (int)defaultValue;
                    else if (memberType == typeof(uint) && defaultValue.GetType() == typeof(uint))
                        numericUpDownControl.Value = (uint)defaultValue;
                    else if (memberType == typeof(long) && defaultValue.GetType() == typeof(long))
                        numericUpDownControl.Value = (long)defaultValue;
                    else if (memberType == typeof(ulong) && defaultValue.GetType() == typeof(ulong))
                        numericUpDownControl.Value = (ulong)defaultValue;
                }

                control = numericUpDownControl;
            }
            else if (memberType == typeof(bool))
            {
                // A missing default, or one that is not a bool, leaves the box unchecked.
                bool defaultBooleanValue = false;
                if (defaultValue != null && defaultValue.GetType() == typeof(bool))
                    defaultBooleanValue = (bool)defaultValue;

                control = new CheckBox { Text = text, Checked = defaultBooleanValue, CheckAlign = ContentAlignment.TopLeft };
            }
            else if (memberType == typeof(DateTime))
            {
                object[] defaultDateTimeAttributes = memberInfo.GetCustomAttributes(typeof(Zalvetor.LegacyPlugins.DynamicDialog.Design.DefaultDateTimeAttribute), true);
                // Falls back to the current time when neither date-time attribute is present.
                DateTime defaultDateTime = DateTime.Now;
                if (defaultDateTimeAttributes.Length > 0)
                {
                    var defaultDateTimeAttribute = (Zalvetor.LegacyPlugins.DynamicDialog.Design.DefaultValueAttribute)defaultDateTimeAttributes[0];
                    defaultDateTime = (DateTime)defaultDateTimeAttribute.Value;
                }
                else
                {
                    object[] currentDateTimeAttributes = memberInfo.GetCustomAttributes(typeof(Zalvetor.LegacyPlugins.DynamicDialog.Design.CurrentDateTimeAttribute), true);
                    if (currentDateTimeAttributes.Length > 0)
                    {
                        var defaultDateTimeAttribute = (Zalvetor.LegacyPlugins.DynamicDialog.Design.DefaultValueAttribute)currentDateTimeAttributes[0];
                        defaultDateTime = (DateTime)defaultDateTimeAttribute.Value;
                    }
                }

                // Formats not listed in the switch keep the short date format.
                DateTimePickerFormat dtpFormat = DateTimePickerFormat.Short;
                object[] dateTimeFormatAttributes = memberInfo.GetCustomAttributes(typeof(Zalvetor.LegacyPlugins.DynamicDialog.Design.DateTimeFormatAttribute), true);
                if (dateTimeFormatAttributes.Length > 0)
                {
                    var dateTimeFormatAttribute = (Zalvetor.LegacyPlugins.DynamicDialog.Design.DateTimeFormatAttribute)dateTimeFormatAttributes[0];
                    switch (dateTimeFormatAttribute.Format)
                    {
                        case DateTimeFormat.LongDate:
                            dtpFormat = DateTimePickerFormat.Long;
                            break;

                        case DateTimeFormat.ShortDate:
                            dtpFormat = DateTimePickerFormat.Short;
                            break;

                        case DateTimeFormat.ShortTime:
                            dtpFormat = DateTimePickerFormat.Time;
                            break;
                    }
                }

                control = new DateTimePicker { Value = defaultDateTime, Format = dtpFormat };
            }
            else
                throw new NotSupportedException(string.Format("Not supported property type: {0}", memberType));

            // A Top of -1 tells CreateControls to stack the control automatically; Width and
            // Height override the control's own size only when they are positive.
            control.Left = fieldAttribute.Left > 0 ? fieldAttribute.Left : CONTROL_DEFAULT_LEFT;
            control.Top = fieldAttribute.Top > 0 ? fieldAttribute.Top : -1;

            if (fieldAttribute.Width > 0)
                control.Width = fieldAttribute.Width;

            if (fieldAttribute.Height > 0)
                control.Height = fieldAttribute.Height;

            return control;
        }

        public void UpdateSectionObject()
        {
            // Every section object receives the same value for a given member.
            foreach (Pair<MemberInfo, Control> controlInfo in _controls)
            {
                MemberInfo memberInfo = controlInfo.A;
                Control control = controlInfo.B;

                Type propertyType;
                if (memberInfo is PropertyInfo)
                    propertyType = ((PropertyInfo)memberInfo).PropertyType;
                else if (memberInfo is FieldInfo)
                    propertyType = ((FieldInfo)memberInfo).FieldType;
                else
                    throw new ArgumentException();

                // Read-only strings are shown as labels; their text is not a member value.
                if (control is Label)
                    continue;

                object value;
                if (propertyType == typeof(string))
                    value = control.Text;
                else if (propertyType == typeof(int))
                {
                    int intValue;
                    // Text that does not parse leaves 0, so the member is set to 0 instead of
                    // keeping its old value; a NumericUpDown showing 42 yields 42.
                    int.TryParse(control.Text, out intValue);
                    value = intValue;
                }
                else if (propertyType == typeof(uint))
                {
                    uint intValue;
                    uint.TryParse(control.Text, out intValue);
                    value = intValue;
                }
                else if (propertyType == typeof(long))
                {
                    long intValue;
                    long.TryParse(control.Text, out intValue);
                    value = intValue;
                }
                else if (propertyType == typeof(ulong))
                {
                    ulong intValue;
                    ulong.TryParse(control.Text, out intValue);
                    value = intValue;
                }
                else if (propertyType == typeof(bool))
                    value = ((CheckBox)control).Checked;
                else if (propertyType == typeof(DateTime))
                    value = ((DateTimePicker)control).Value;
                else
                    throw new NotSupportedException(string.Format("Not supported property type: {0}", propertyType));

                // The collection is enumerated once per member, so each object receives all values
                // in member order.
                foreach (IDynamicDialogSection section in DynamicDialogSectionCollection)
                {
                    if (memberInfo is PropertyInfo)
                        ((PropertyInfo)memberInfo).SetValue(section, value, null);
                    else if (memberInfo is FieldInfo)
                        ((FieldInfo)memberInfo).SetValue(section, value);
                }
            }
        }

        public bool ValidateSectionObject(out IEnumerable<string> errorMessages)
        {
            // Disposing the previous providers removes their error icons before any new ones are
            // set.
            foreach (ErrorProvider errorProvider in _errorProviders)
                errorProvider.Dispose();
            _errorProviders.Clear();

            errorMessages = new List<string>();

            // Only the first section object is validated. An empty collection counts as valid; an
            // exception thrown by Validate counts as invalid.
            if (DynamicDialogSectionCollection.Count > 0)
            {
                IDynamicDialogSection section = DynamicDialogSectionCollection[0];
                try
                {
                    string message;
                    string[] controlNames;
                    // On failure the section returns one message and the names of the members it
                    // concerns.
                    if (!section.Validate(out message, out controlNames))
                    {
                        ((List<string>)errorMessages).Add(message);
                        foreach (string controlName in controlNames)
                        {
                            foreach (Pair<MemberInfo, Control> controlInfo in _controls)
                            {
                                MemberInfo memberInfo = controlInfo.A;
                                // Names are matched against member names, not control names; every
                                // matching member's control gets its own provider showing the same
                                // message, and names with no match are ignored.
                                if (memberInfo.Name == controlName)
                                {
                                    Control control = controlInfo.B;
                                    var errorProvider = new ErrorProvider();
                                    errorProvider.SetError(control, message);
                                    _errorProviders.Add(errorProvider);
                                }
                            }
                        }
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // A Validate call that throws is logged, and its exception message is returned
                    // as the only error.
                    TraceService.Trace(TraceLevel.Warning, "Failed to validate dialog section: {0}", e.Message);
                    ServiceLog.Error(e);
                    ((List<string>)errorMessages).Add(e.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Section objects created from the section type; the constructor sets this after the
        /// controls are built.
        /// </summary>
        public DynamicDialogSectionCollection DynamicDialogSectionCollection { get; private set; }
    }
}
