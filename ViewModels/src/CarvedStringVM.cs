/*
 * Presents a carved string record: up to its first 150 characters form the title, with a localized
 * plural label and a small class icon; the other images come from ModelVM.
 */
using System;
using System.Linq;
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(CarvedString))]
    public class CarvedStringVM : ModelVM<CarvedString>
    {
        public CarvedStringVM(CarvedString content)
            : base(content)
        {
        }

        public override string Title
        {
            get 
            {
                if (Content.HasContent) 
                {
                    string interior = Content.Value.ToString();
                    // Math.Min keeps Substring in range: a 400-character value is cut to 150,
                    // while a 20-character value is returned whole.
                    return interior.Substring(0, System.Math.Min(interior.Length, 150));
                }
                return string.Empty; 
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsCarvedStringPlural");
            }
        }

        public override Bitmap SmallClassIcon { get { return Icons.carvedstring_16; } }
    }
}
