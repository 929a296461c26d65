/*
 * A ListView that can keep a double click from reaching the native control as an item hit. When
 * DoubleClickActivatesCheck is false and CheckBoxes is true, a reflected NM_DBLCLK notification
 * sets a flag. The next LVM_HITTEST message is then answered with -1 without calling the base
 * handler, and the flag is cleared so later hit tests behave normally.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Components.CheckBoxesListView
{
	public class CheckBoxesListViewControl : ListView
	{
		#region Sruct

		// need to use this because the NMHDR in the Windows Forms assembly isn't public.
		private struct NMHDR
		{
			[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
				"SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here.")] public IntPtr HwndFrom;

			[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
				"SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here.")] public UIntPtr IdFrom;

			[SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
				"SA1401:FieldsMustBePrivate", Justification = "Reviewed. Suppression is OK here.")] public Int32 Code;
		}

		#endregion

		#region Constructors

		public CheckBoxesListViewControl()
		{
			// Matches the DefaultValue(true) attribute, so by default double clicks pass through
			// untouched.
			DoubleClickActivatesCheck = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether double clicking will also toggle the check box.  Only works if <see cref="CheckBoxes" /> is true.
		/// </summary>
		[Description("When CheckBoxes is true, this controls whether or not double clicking will toggle the check.")]
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("Behavior")]
		public bool DoubleClickActivatesCheck { get; set; }

		#endregion

		#region Methods

		private void OnWmReflectNotify(ref Message m)
		{
			// There is nothing to intercept when double clicks may toggle the check or when there
			// are no check boxes.
			if (DoubleClickActivatesCheck || !CheckBoxes)
			{
				return;
			}

			// Copies the notification header out of LParam; only its Code field is inspected.
			var header = (NMHDR)Marshal.PtrToStructure(m.LParam, typeof(NMHDR));
			if (header.Code == NM_DBLCLK)
			{
				_inDoubleClickCheckHack = true;
				return;
			}
		}

		#endregion

		#region Overriden Methods

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case LVM_HITTEST:
					if (_inDoubleClickCheckHack)
					{
						_inDoubleClickCheckHack = false;

						// -1 is the hit test's "no item" result, and returning before base.WndProc
						// keeps the real hit test from running for this one message.
						m.Result = new IntPtr(-1);
						return;
					}
					break;

				case WM_REFLECT + WM_NOTIFY:
					OnWmReflectNotify(ref m);
					break;
			}

			base.WndProc(ref m);
		}

		#endregion

		#region Fields

		private const int WM_USER = 0x0400;
		/// <summary>
		/// WM_REFLECT + WM_NOTIFY is the value under which a WM_NOTIFY sent to the parent arrives
		/// back at this control.
		/// </summary>
		private const int WM_REFLECT = WM_USER + 0x1c00;
		private const int WM_NOTIFY = 0x004e;
		private const int LVM_HITTEST = 0x1012;
		private const int NM_DBLCLK = -3;

		private bool _inDoubleClickCheckHack;

		#endregion
	}
}
