using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using System.Windows.Media;

using Data;
using Data.ViewModels;
using Utils;
using Services.Trace;
using Services.Logger;
using Data.Models;

namespace ViewModels
{
    /// <summary>
    /// A view model service object provides view models for your data objects.
    /// </summary>
    public static class ViewModelService
    {
        private static Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        /// <summary>
        /// On type load, populate the data object-view model type dictionary.
        /// </summary>
        static ViewModelService()
        {
            // Every view model type in this assembly is registered before any lookup. An exception
            // thrown here, such as a duplicate key, fails type initialization, and every later use
            // of the class then throws TypeInitializationException.
            LoadViewModelTypes(Assembly.GetAssembly(typeof(ViewModelService)));
        }

        /// <summary>
        /// Convert a data object into its view model.
        /// </summary>
        /// <param name="obj">A data object.</param>
        /// <returns>A view model.</returns>
        public static IViewModel ToViewModel(object obj)
        {
            // A null obj throws NullReferenceException here before any lookup.
            Type viewModelType = GetViewModelType(obj.GetType());

            // Only ToViewModel throws on a missing view model; the type-level helpers log the
            // failure and fall back instead.
            if (viewModelType == null)
            {
                TraceService.Trace(TraceLevel.Warning, "Can't find view model for type '{0}'", obj.GetType().Name);
                throw new Exception(String.Format("No ViewModel for type '{0}'", obj.GetType().Name));
            }

            // The view model type needs a public constructor taking the data object; otherwise
            // Activator throws MissingMethodException.
            return (IViewModel)Activator.CreateInstance(viewModelType, obj);
        }

        /// <summary>
        /// Create an empty view model of this type.  (We do this by passing in null in the constructor,
        /// and use the result to get static information about the type without requiring a fully-loaded
        /// instance of one.)
        /// </summary>
        /// <param name="objType">A data object type.</param>
        /// <returns>A view model.</returns>
        public static IViewModel ToBlankViewModel(Type objType)
        {
            // HACK: Special case for the Manual Evidence view model types.
            if (objType == typeof(CameraEvidence) || objType == typeof(PhoneEvidence))
                objType = typeof(Data.Store.ManualEvidence);

            Type viewModelType = GetViewModelType(objType);

            // A one-element array holding null passes null as the single constructor argument. A
            // null viewModelType throws ArgumentNullException here, which the callers below catch.
            return (IViewModel) Activator.CreateInstance(viewModelType, new object[1]);
        }

        /// <summary>
        /// Get the plural name for this type.
        /// </summary>
        /// <param name="t">Type to request.</param>
        /// <returns>String containing the plural name.</returns>
        public static string GetPluralName(Type t)
        {
            // HACK: Special case for the Manual Evidence view model types.
            if (t == typeof(CameraEvidence))
                return Data.Store.ManualEvidence.GetManualEvidenceTypeString(Data.Store.ManualEvidenceType.Camera);
            else if (t == typeof(PhoneEvidence))
                return Data.Store.ManualEvidence.GetManualEvidenceTypeString(Data.Store.ManualEvidenceType.PhotoPhone);

            try
            {
                // A view model built this way has no content, so PluralName must not depend on
                // Content.
                IViewModel m = ToBlankViewModel(t);
                return m.PluralName;
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Warning, "Couldn't get plural name for type '{0}'", t.Name);
                TraceService.Trace(TraceLevel.Warning, "{0}: {1}", e.GetType().Name, e.Message);
                ServiceLog.Error(e);
            }

            // The CLR type name is the fallback label whenever the view model can't be built or
            // read.
            return t.Name;
        }

        /// <summary>
        /// Get the default icon for this type.
        /// </summary>
        /// <param name="t">Type to request.</param>
        /// <returns>A System.Drawing.Bitmap object.</returns>
        public static System.Drawing.Bitmap GetClassIcon(Type t)
        {
            try
            {
                IViewModel m = ToBlankViewModel(t);
                return m.ClassIcon;
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Warning, "Couldn't get class icon for type '{0}'", t.Name);
                TraceService.Trace(TraceLevel.Warning, "{0}: {1}", e.GetType().Name, e.Message);
                ServiceLog.Error(e);
            }

            // Null means no icon, so callers must handle a missing image.
            return null;
        }

        /// <summary>
        /// Get the small icon for this type.
        /// </summary>
        public static System.Drawing.Bitmap GetSmallClassIcon(Type t)
        {
            try
            {
                IViewModel m = ToBlankViewModel(t);
                return m.SmallClassIcon;
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Warning, "Couldn't get small class icon for type '{0}'", t.Name);
                TraceService.Trace(TraceLevel.Warning, "{0}: {1}", e.GetType().Name, e.Message);
                ServiceLog.Error(e);
            }

            // Null means no icon, as with GetClassIcon.
            return null;
        }

        /// <summary>
        /// Get the view model for a data type.
        /// </summary>
        /// <param name="objType">Data object type.</param>
        /// <returns>Type object for the view model.</returns>
        static Type GetViewModelType(Type objType)
        {
            // Dictionary enumeration order is unspecified, so when several registered keys are
            // assignable from objType, which view model wins is not fixed.
            foreach (KeyValuePair<Type, Type> pair in _viewModels)
            {
                Type underlyingType = pair.Key;
                Type viewModelType = pair.Value;

                // If the object type we're seeing is a parent type of underlyingType,
                // or underlyingType itself, we have our match.
                if (underlyingType.IsAssignableFrom(objType))
                    return viewModelType;
            }

            // A Model subclass with no registered view model falls back to the generic ModelVM
            // closed over its exact type.
            if (typeof(Model).IsAssignableFrom(objType))
                return typeof(ModelVM<>).MakeGenericType(objType);

            return null;
        }

        /// <summary>
        /// Load all of the view model types in this assembly.
        /// </summary>
        /// <param name="assembly">Assembly to search.</param>
        public static void LoadViewModelTypes(Assembly assembly)
        {
            // GetCustomAttributes returns an empty array, never null, so this filter keeps every
            // type. Types without the attribute just add nothing in the inner loop.
            var types = from t in assembly.GetTypes() where !(t.GetCustomAttributes(typeof(ViewModelAttribute), true) == null) select t;

            foreach (Type viewModelType in types)
            {
                foreach (object att in viewModelType.GetCustomAttributes(typeof(ViewModelAttribute), true))
                {
                    ViewModelAttribute viewModelAttribute = att as ViewModelAttribute;

                    // Add throws on a duplicate key, so two view models declaring the same data
                    // type cannot both load.
                    _viewModels.Add(viewModelAttribute.Type, viewModelType);
                }
            }
        }
    }
}
