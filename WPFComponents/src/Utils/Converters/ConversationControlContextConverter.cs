/*
 * Multi-value converter that builds a ConversationViewModel from a ModelVM in the first binding
 * value and an optional WPFSearchMatch in the second.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Data.Models;
using WPFComponents.DataDisplay.ConversationView;
using WPFComponents.ModelPresenter;
using WPFComponents.Services.ConversationService;

namespace WPFComponents.Utils.Converters
{
    public class ConversationControlContextConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Every failure path, whether a wrong value count, a non-ModelVM first value or no
            // conversation data, returns an uninitialized ConversationViewModel rather than null.
            if (values.Length != 2)
                return new ConversationViewModel(true);

            var modelPresenter = values[0] as ModelVM;
            if (modelPresenter == null)
                return new ConversationViewModel(true);

            ConversationDataModel model = ConversationService.GetConversationData(modelPresenter);
            if (model == null)
                return new ConversationViewModel(true);

            var vm = new ConversationViewModel(true);
            vm.Initialize(model);

            // A missing or other-typed second value leaves no selection, and the selection is set
            // only after Initialize.
            var match = values[1] as WPFSearchMatch;
            if (match != null)
                vm.SetSelection(match);

            return vm;
        }

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
