using System;
using System.Runtime.InteropServices;
using LorroTix.UI.Dialogs.TaskDialog;

namespace LorroTix.UI.WindowsInterop.TaskDialog
{
    /// <summary>
    /// The system task dialog of Windows Vista and later (TaskDialogIndirect in comctl32 version 6).
    /// Set the properties, then call Show. Show throws EntryPointNotFoundException when the process
    /// has not loaded comctl32 version 6, and DllNotFoundException where there is no comctl32.
    /// </summary>
    public class TaskDialog
    {
        /// <summary>
        /// True on Windows Vista (6.0) and later.
        /// </summary>
        public static bool IsPlatformSupported
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
            }
        }

        public string Title { get; set; }

        public string MainInstruction { get; set; }

        public string Content { get; set; }

        public TaskDialogIcon MainIcon { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        public TaskDialogButton[] Buttons { get; set; }

        public int DefaultButton { get; set; }

        public TaskDialogButton[] RadioButtons { get; set; }

        public int DefaultRadioButton { get; set; }

        public bool NoDefaultRadioButton { get; set; }

        public string ExpandedInformation { get; set; }

        /// <summary>
        /// The label of the details button while the details are shown.
        /// </summary>
        public string ExpandedControlText { get; set; }

        /// <summary>
        /// The label of the details button while the details are hidden.
        /// </summary>
        public string CollapsedControlText { get; set; }

        public bool IsExpandedByDefault { get; set; }

        /// <summary>
        /// Shows the details in the footer area instead of under the content.
        /// </summary>
        public bool ExpandFooterArea { get; set; }

        public string VerificationText { get; set; }

        /// <summary>
        /// Whether the verification box starts checked; after Show, whether it was checked when the
        /// dialog closed.
        /// </summary>
        public bool VerificationFlagChecked { get; set; }

        public string Footer { get; set; }

        public TaskDialogIcon FooterIcon { get; set; }

        public bool IsCancellable { get; set; }

        public bool UseCommandLinks { get; set; }

        public bool UseCommandLinksWithoutIcons { get; set; }

        public bool EnableHyperlinks { get; set; }

        public bool IsRightToLeft { get; set; }

        public bool CanBeMinimized { get; set; }

        public bool PositionRelativeToWindow { get; set; }

        /// <summary>
        /// Calls the callback with a Timer notification about every 200 ms.
        /// </summary>
        public bool CallbackTimer { get; set; }

        public TaskDialogCallback Callback { get; set; }

        public object CallbackData { get; set; }

        /// <summary>
        /// The width of the dialog's client area in dialog units; 0 lets the system choose.
        /// </summary>
        public uint Width { get; set; }

        /// <summary>
        /// Shows the dialog modal to the owner window (IntPtr.Zero for none) and returns the id of
        /// the button that closed it.
        /// </summary>
        public TaskDialogResult Show(IntPtr owner)
        {
            var config = new NativeMethods.TaskDialogConfig();
            config.cbSize = (uint)Marshal.SizeOf(typeof(NativeMethods.TaskDialogConfig));
            config.hwndParent = owner;
            config.dwFlags = GetFlags();
            config.dwCommonButtons = (int)CommonButtons;
            config.pszWindowTitle = Title;
            config.hMainIcon = (IntPtr)(int)MainIcon;
            config.pszMainInstruction = MainInstruction;
            config.pszContent = Content;
            config.nDefaultButton = DefaultButton;
            config.nDefaultRadioButton = DefaultRadioButton;
            config.pszVerificationText = VerificationText;
            config.pszExpandedInformation = ExpandedInformation;
            config.pszExpandedControlText = ExpandedControlText;
            config.pszCollapsedControlText = CollapsedControlText;
            config.hFooterIcon = (IntPtr)(int)FooterIcon;
            config.pszFooter = Footer;
            config.cxWidth = Width;

            // Kept in a local so the delegate lives until the dialog has closed.
            NativeMethods.TaskDialogCallbackProc callbackProc = OnNativeCallback;
            config.pfCallback = callbackProc;

            try
            {
                config.pButtons = AllocateButtons(Buttons, out config.cButtons);
                config.pRadioButtons = AllocateButtons(RadioButtons, out config.cRadioButtons);

                int button;
                int radioButton;
                bool verificationFlagChecked;
                NativeMethods.TaskDialogIndirect(ref config, out button, out radioButton, out verificationFlagChecked);

                VerificationFlagChecked = verificationFlagChecked;
                return (TaskDialogResult)button;
            }
            finally
            {
                FreeButtons(config.pButtons, config.cButtons);
                FreeButtons(config.pRadioButtons, config.cRadioButtons);
                GC.KeepAlive(callbackProc);
            }
        }

        private int GetFlags()
        {
            int flags = 0;
            if (EnableHyperlinks) flags |= NativeMethods.TDF_ENABLE_HYPERLINKS;
            if (IsCancellable) flags |= NativeMethods.TDF_ALLOW_DIALOG_CANCELLATION;
            if (UseCommandLinks) flags |= NativeMethods.TDF_USE_COMMAND_LINKS;
            if (UseCommandLinksWithoutIcons) flags |= NativeMethods.TDF_USE_COMMAND_LINKS_NO_ICON;
            if (ExpandFooterArea) flags |= NativeMethods.TDF_EXPAND_FOOTER_AREA;
            if (IsExpandedByDefault) flags |= NativeMethods.TDF_EXPANDED_BY_DEFAULT;
            if (VerificationFlagChecked) flags |= NativeMethods.TDF_VERIFICATION_FLAG_CHECKED;
            if (CallbackTimer) flags |= NativeMethods.TDF_CALLBACK_TIMER;
            if (PositionRelativeToWindow) flags |= NativeMethods.TDF_POSITION_RELATIVE_TO_WINDOW;
            if (IsRightToLeft) flags |= NativeMethods.TDF_RTL_LAYOUT;
            if (NoDefaultRadioButton) flags |= NativeMethods.TDF_NO_DEFAULT_RADIO_BUTTON;
            if (CanBeMinimized) flags |= NativeMethods.TDF_CAN_BE_MINIMIZED;
            return flags;
        }

        /// <summary>
        /// Turns the system's notification into the callback's arguments. The callback's true
        /// becomes S_FALSE, which keeps the dialog open after a click and restarts the timer count.
        /// An exception is not let through into the system dialog.
        /// </summary>
        private int OnNativeCallback(IntPtr hwnd, uint msg, UIntPtr wParam, IntPtr lParam, IntPtr refData)
        {
            var callback = Callback;
            if (callback == null)
            {
                return NativeMethods.S_OK;
            }

            var notification = (TaskDialogNotificationType)msg;
            int buttonId = 0;
            string hyperlink = null;
            uint timerTickCount = 0;
            bool verificationFlagChecked = false;
            bool expanded = false;
            switch (msg)
            {
                case NativeMethods.TDN_BUTTON_CLICKED:
                case NativeMethods.TDN_RADIO_BUTTON_CLICKED:
                    buttonId = (int)wParam.ToUInt32();
                    break;
                case NativeMethods.TDN_HYPERLINK_CLICKED:
                    hyperlink = Marshal.PtrToStringUni(lParam);
                    break;
                case NativeMethods.TDN_TIMER:
                    timerTickCount = wParam.ToUInt32();
                    break;
                case NativeMethods.TDN_VERIFICATION_CLICKED:
                    verificationFlagChecked = wParam.ToUInt32() != 0;
                    break;
                case NativeMethods.TDN_EXPANDO_BUTTON_CLICKED:
                    expanded = wParam.ToUInt32() != 0;
                    break;
            }

            try
            {
                var args = new TaskDialogNotificationArgs(notification, buttonId, hyperlink, timerTickCount, verificationFlagChecked, expanded);
                return callback(new NativeTaskDialogOperator(hwnd), args, CallbackData) ? NativeMethods.S_FALSE : NativeMethods.S_OK;
            }
            catch
            {
                return NativeMethods.S_OK;
            }
        }

        /// <summary>
        /// Lays the buttons out as the system's TASKDIALOG_BUTTON array (an int id and a string
        /// pointer each, with no padding).
        /// </summary>
        private static IntPtr AllocateButtons(TaskDialogButton[] buttons, out uint count)
        {
            count = 0;
            if (buttons == null || buttons.Length == 0)
            {
                return IntPtr.Zero;
            }

            int entrySize = 4 + IntPtr.Size;
            IntPtr array = Marshal.AllocHGlobal(entrySize * buttons.Length);
            for (int i = 0; i < buttons.Length; i++)
            {
                Marshal.WriteInt32(array, i * entrySize, buttons[i].ButtonId);
                Marshal.WriteIntPtr(array, i * entrySize + 4, Marshal.StringToHGlobalUni(buttons[i].ButtonText));
                count++;
            }
            return array;
        }

        private static void FreeButtons(IntPtr array, uint count)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }

            int entrySize = 4 + IntPtr.Size;
            for (int i = 0; i < count; i++)
            {
                Marshal.FreeHGlobal(Marshal.ReadIntPtr(array, i * entrySize + 4));
            }
            Marshal.FreeHGlobal(array);
        }

        /// <summary>
        /// Acts on a shown system task dialog through its messages.
        /// </summary>
        private sealed class NativeTaskDialogOperator : ITaskDialogOperator
        {
            private readonly IntPtr _handle;

            public NativeTaskDialogOperator(IntPtr handle)
            {
                _handle = handle;
            }

            public IntPtr Handle
            {
                get { return _handle; }
            }

            private IntPtr Send(int message, int wParam, int lParam)
            {
                return NativeMethods.SendMessage(_handle, message, (IntPtr)wParam, (IntPtr)lParam);
            }

            public bool ClickButton(int buttonId)
            {
                Send(NativeMethods.TDM_CLICK_BUTTON, buttonId, 0);
                return true;
            }

            public void ClickRadioButton(int buttonId)
            {
                Send(NativeMethods.TDM_CLICK_RADIO_BUTTON, buttonId, 0);
            }

            public void ClickVerification(bool checkedState, bool setKeyboardFocusToCheckBox)
            {
                Send(NativeMethods.TDM_CLICK_VERIFICATION, checkedState ? 1 : 0, setKeyboardFocusToCheckBox ? 1 : 0);
            }

            public void EnableButton(int buttonId, bool enable)
            {
                Send(NativeMethods.TDM_ENABLE_BUTTON, buttonId, enable ? 1 : 0);
            }

            public void EnableRadioButton(int buttonId, bool enable)
            {
                Send(NativeMethods.TDM_ENABLE_RADIO_BUTTON, buttonId, enable ? 1 : 0);
            }

            public void SetButtonElevationRequiredState(int buttonId, bool elevationRequired)
            {
                Send(NativeMethods.TDM_SET_BUTTON_ELEVATION_REQUIRED_STATE, buttonId, elevationRequired ? 1 : 0);
            }

            private bool SetText(int element, string text)
            {
                return NativeMethods.SendMessage(_handle, NativeMethods.TDM_SET_ELEMENT_TEXT, (IntPtr)element, text) != IntPtr.Zero;
            }

            private void UpdateText(int element, string text)
            {
                NativeMethods.SendMessage(_handle, NativeMethods.TDM_UPDATE_ELEMENT_TEXT, (IntPtr)element, text);
            }

            public bool SetContent(string content)
            {
                return SetText(NativeMethods.TDE_CONTENT, content);
            }

            public bool SetExpandedInformation(string expandedInformation)
            {
                return SetText(NativeMethods.TDE_EXPANDED_INFORMATION, expandedInformation);
            }

            public bool SetFooter(string footer)
            {
                return SetText(NativeMethods.TDE_FOOTER, footer);
            }

            public bool SetMainInstruction(string mainInstruction)
            {
                return SetText(NativeMethods.TDE_MAIN_INSTRUCTION, mainInstruction);
            }

            public bool SetMarqueeProgressBar(bool marquee)
            {
                return Send(NativeMethods.TDM_SET_MARQUEE_PROGRESS_BAR, marquee ? 1 : 0, 0) != IntPtr.Zero;
            }

            public void SetProgressBarMarquee(bool startMarquee, uint speed)
            {
                Send(NativeMethods.TDM_SET_PROGRESS_BAR_MARQUEE, startMarquee ? 1 : 0, (int)speed);
            }

            public int SetProgressBarPosition(int newPosition)
            {
                return (int)Send(NativeMethods.TDM_SET_PROGRESS_BAR_POS, newPosition, 0);
            }

            public bool SetProgressBarRange(short minRange, short maxRange)
            {
                // The range goes as one value: the minimum in the low word, the maximum in the high.
                int range = (ushort)minRange | ((ushort)maxRange << 16);
                return Send(NativeMethods.TDM_SET_PROGRESS_BAR_RANGE, 0, range) != IntPtr.Zero;
            }

            public bool SetProgressBarState(ProgressBarState newState)
            {
                return Send(NativeMethods.TDM_SET_PROGRESS_BAR_STATE, (int)newState, 0) != IntPtr.Zero;
            }

            public void UpdateContent(string content)
            {
                UpdateText(NativeMethods.TDE_CONTENT, content);
            }

            public void UpdateExpandedInformation(string expandedInformation)
            {
                UpdateText(NativeMethods.TDE_EXPANDED_INFORMATION, expandedInformation);
            }

            public void UpdateFooter(string footer)
            {
                UpdateText(NativeMethods.TDE_FOOTER, footer);
            }

            public void UpdateFooterIcon(TaskDialogIcon icon)
            {
                Send(NativeMethods.TDM_UPDATE_ICON, NativeMethods.TDIE_ICON_FOOTER, (int)icon);
            }

            public void UpdateMainIcon(TaskDialogIcon icon)
            {
                Send(NativeMethods.TDM_UPDATE_ICON, NativeMethods.TDIE_ICON_MAIN, (int)icon);
            }

            public void UpdateMainInstruction(string mainInstruction)
            {
                UpdateText(NativeMethods.TDE_MAIN_INSTRUCTION, mainInstruction);
            }
        }

        private static class NativeMethods
        {
            public const int S_OK = 0;
            public const int S_FALSE = 1;

            public const int TDF_ENABLE_HYPERLINKS = 0x0001;
            public const int TDF_ALLOW_DIALOG_CANCELLATION = 0x0008;
            public const int TDF_USE_COMMAND_LINKS = 0x0010;
            public const int TDF_USE_COMMAND_LINKS_NO_ICON = 0x0020;
            public const int TDF_EXPAND_FOOTER_AREA = 0x0040;
            public const int TDF_EXPANDED_BY_DEFAULT = 0x0080;
            public const int TDF_VERIFICATION_FLAG_CHECKED = 0x0100;
            public const int TDF_CALLBACK_TIMER = 0x0800;
            public const int TDF_POSITION_RELATIVE_TO_WINDOW = 0x1000;
            public const int TDF_RTL_LAYOUT = 0x2000;
            public const int TDF_NO_DEFAULT_RADIO_BUTTON = 0x4000;
            public const int TDF_CAN_BE_MINIMIZED = 0x8000;

            public const uint TDN_BUTTON_CLICKED = 2;
            public const uint TDN_HYPERLINK_CLICKED = 3;
            public const uint TDN_TIMER = 4;
            public const uint TDN_RADIO_BUTTON_CLICKED = 6;
            public const uint TDN_VERIFICATION_CLICKED = 8;
            public const uint TDN_EXPANDO_BUTTON_CLICKED = 10;

            private const int WM_USER = 0x0400;
            public const int TDM_CLICK_BUTTON = WM_USER + 102;
            public const int TDM_SET_MARQUEE_PROGRESS_BAR = WM_USER + 103;
            public const int TDM_SET_PROGRESS_BAR_STATE = WM_USER + 104;
            public const int TDM_SET_PROGRESS_BAR_RANGE = WM_USER + 105;
            public const int TDM_SET_PROGRESS_BAR_POS = WM_USER + 106;
            public const int TDM_SET_PROGRESS_BAR_MARQUEE = WM_USER + 107;
            public const int TDM_SET_ELEMENT_TEXT = WM_USER + 108;
            public const int TDM_CLICK_RADIO_BUTTON = WM_USER + 110;
            public const int TDM_ENABLE_BUTTON = WM_USER + 111;
            public const int TDM_ENABLE_RADIO_BUTTON = WM_USER + 112;
            public const int TDM_CLICK_VERIFICATION = WM_USER + 113;
            public const int TDM_UPDATE_ELEMENT_TEXT = WM_USER + 114;
            public const int TDM_SET_BUTTON_ELEVATION_REQUIRED_STATE = WM_USER + 115;
            public const int TDM_UPDATE_ICON = WM_USER + 116;

            public const int TDE_CONTENT = 0;
            public const int TDE_EXPANDED_INFORMATION = 1;
            public const int TDE_FOOTER = 2;
            public const int TDE_MAIN_INSTRUCTION = 3;

            public const int TDIE_ICON_MAIN = 0;
            public const int TDIE_ICON_FOOTER = 1;

            public delegate int TaskDialogCallbackProc(IntPtr hwnd, uint msg, UIntPtr wParam, IntPtr lParam, IntPtr refData);

            /// <summary>
            /// TASKDIALOGCONFIG; commctrl.h declares it with 1-byte packing.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
            public struct TaskDialogConfig
            {
                public uint cbSize;
                public IntPtr hwndParent;
                public IntPtr hInstance;
                public int dwFlags;
                public int dwCommonButtons;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszWindowTitle;
                public IntPtr hMainIcon;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszMainInstruction;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszContent;
                public uint cButtons;
                public IntPtr pButtons;
                public int nDefaultButton;
                public uint cRadioButtons;
                public IntPtr pRadioButtons;
                public int nDefaultRadioButton;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszVerificationText;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszExpandedInformation;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszExpandedControlText;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszCollapsedControlText;
                public IntPtr hFooterIcon;
                [MarshalAs(UnmanagedType.LPWStr)] public string pszFooter;
                public TaskDialogCallbackProc pfCallback;
                public IntPtr lpCallbackData;
                public uint cxWidth;
            }

            [DllImport("comctl32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
            public static extern void TaskDialogIndirect([In] ref TaskDialogConfig config, out int button, out int radioButton, [MarshalAs(UnmanagedType.Bool)] out bool verificationFlagChecked);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        }
    }
}
