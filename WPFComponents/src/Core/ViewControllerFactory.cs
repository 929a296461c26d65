using System;

namespace WPFComponents.Core
{
    /// <summary>
    /// Creates a view and its controller, links the two, places the view in its work item and
    /// initializes it. The links are set before Initialize, so a view may use its controller and
    /// work item from there on.
    /// </summary>
    public static class ViewControllerFactory
    {
        public static TController Create<TView, TController>(IWorkItem workItem)
            where TView : IViewContent, new()
            where TController : IController, new()
        {
            return Create(() => new TView(), DefaultControllerFactory<TController>, workItem);
        }

        public static TController Create<TView, TController>(Func<TView> viewFactory, Func<TController> controllerFactory, IWorkItem workItem)
            where TView : IViewContent
            where TController : IController
        {
            TView view = viewFactory();
            TController controller = controllerFactory();
            Bind(view, controller, workItem);
            return controller;
        }

        /// <summary>
        /// For types known at run time only, e.g. from a DataDisplayerAttribute. Both types need a
        /// public parameterless constructor.
        /// </summary>
        public static IController Create(Type viewType, Type controllerType, IWorkItem workItem)
        {
            var view = (IViewContent)Activator.CreateInstance(viewType);
            var controller = (IController)Activator.CreateInstance(controllerType);
            Bind(view, controller, workItem);
            return controller;
        }

        public static TController DefaultControllerFactory<TController>() where TController : new()
        {
            return new TController();
        }

        private static void Bind(IViewContent view, IController controller, IWorkItem workItem)
        {
            controller.ViewContent = view;
            view.Controller = controller;
            view.WorkItem = workItem;
            view.Initialize();
        }
    }
}
