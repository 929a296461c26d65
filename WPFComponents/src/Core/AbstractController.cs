/*
 * Generic base class that gives a controller a typed ViewContent. The untyped IController view
 * reads and writes through it, and the setter's cast throws for a view of the wrong type.
 */
namespace WPFComponents.Core
{
    public class AbstractController<TView>: IController
        where TView: IViewContent
    {
        public TView ViewContent { get; set; }

        IViewContent IController.ViewContent
        {
            get { return ViewContent; }
            set { ViewContent = (TView)value; }
        }
    }
}
