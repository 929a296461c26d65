/*
 * Lets markup place a view into a named Prism region while a host element is loaded. Setting the
 * RegisterRegion attached property on a host links host and registrar both ways, through Parent on
 * the registrar and RelatedRegistrar on the host, and adds Content to the region named by
 * RegionName. The host's Unloaded event removes the view and subscribes Loaded, which adds it
 * again and re-subscribes Unloaded. Changing Content swaps the view in the region, and a view
 * without its own DataContext is bound to the host's DataContext. The region manager is fetched
 * from ServiceLocator at each use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System.ComponentModel;
using System.Windows.Data;

namespace LorroTix.PrismExtensions.Regions
{
  [ContentProperty("Content")]
  public class RegionRegistrar : DependencyObject, ISupportInitialize
  {
    /// <summary>
    /// Adorner that holds at most one child visual and arranges it over the whole adorned area.
    /// </summary>
    private class AdornerContainer : Adorner
    {
      private UIElement child;
      public UIElement Child
      {
        get { return child; }
        set
        {
          // AddVisualChild, together with the VisualChildrenCount and GetVisualChild overrides,
          // puts the child in the visual tree; without all three it would not be rendered.
          AddVisualChild(value);
          child = value;
        }
      }
      protected override int VisualChildrenCount
      {
        get { return child != null ? 1 : 0; }
      }
      public AdornerContainer(UIElement adornedElement)
        : base(adornedElement)
      {
      }
      protected override Size ArrangeOverride(Size finalSize)
      {
        if (child != null)
        {
          child.Arrange(new Rect(finalSize));
        }
        return finalSize;
      }
      protected override Visual GetVisualChild(int index)
      {
        if (index == 0 && child != null)
          return child;
        return base.GetVisualChild(index);
      }
    }
    public static readonly DependencyProperty RegionNameProperty = DependencyProperty.Register(
      "RegionName",
      typeof(string),
      typeof(RegionRegistrar),
      new UIPropertyMetadata());
    public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
      "Content",
      typeof(object),
      typeof(RegionRegistrar),
      new UIPropertyMetadata(OnContentChanged));

    /// <summary>
    /// Link from a registrar to the host it is attached to. OnContentChanged does nothing while it
    /// is unset.
    /// </summary>
    private static readonly DependencyProperty ParentProperty = DependencyProperty.RegisterAttached(
      "Parent",
      typeof(FrameworkElement),
      typeof(RegionRegistrar),
      new UIPropertyMetadata());

    /// <summary>
    /// Reverse link on the host. The Loaded and Unloaded handlers read it to find which registrar
    /// to act on.
    /// </summary>
    private static readonly DependencyProperty RelatedRegistrarProperty = DependencyProperty.RegisterAttached(
      "RelatedRegistrar",
      typeof(RegionRegistrar),
      typeof(RegionRegistrar),
      new UIPropertyMetadata());

    public string RegionName
    {
      get { return (string)GetValue(RegionNameProperty); }
      set { SetValue(RegionNameProperty, value); }
    }

    public object Content
    {
      get { return GetValue(ContentProperty); }
      set { SetValue(ContentProperty, value); }
    }

    /// <summary>
    /// Does nothing in design mode or before a host is linked. An old FrameworkElement view is
    /// removed from the region. A new view whose DataContext is null gets a binding to the host's
    /// DataContext. The new Content is added only after EndInit has run; content set earlier is
    /// added by OnRegisterRegionChanged or parent_Loaded instead.
    /// </summary>
    private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (DesignerProperties.GetIsInDesignMode(d))
        return;

      var registrar = (RegionRegistrar)d;

      var parent = registrar.GetValue(ParentProperty) as FrameworkElement;
      if (parent == null)
        return;

      IRegionManager regionManager = null;
      if (ServiceLocator.Current != null)
        regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

      if (e.OldValue != null)
      {
        FrameworkElement view = e.OldValue as FrameworkElement;
        if (view != null && regionManager != null)
          regionManager.RemoveFromRegion(registrar.RegionName, view);
      }

      FrameworkElement newView = e.NewValue as FrameworkElement;
      if (newView != null && newView.DataContext == null)
      {
        var valueSource = DependencyPropertyHelper.GetValueSource(newView, FrameworkElement.DataContextProperty);
        // Only Unknown and Default rank at or below Default, so a DataContext from any other
        // source is left alone.
        if (valueSource.BaseValueSource <= BaseValueSource.Default)
          newView.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = parent });
      }

      if (registrar._isInitialized && regionManager != null && registrar.Content != null)
        regionManager.TryAddToRegion(registrar.RegionName, registrar.Content);
    }

    /// <summary>
    /// Set by EndInit. Until then, OnContentChanged only removes old views and adds nothing.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// Returns at once in design mode. Otherwise it throws unless the service locator yields an
    /// IRegionManager, marks the registrar initialized, binds Content's DataContext as
    /// OnContentChanged does, and subscribes the host's Unloaded event if a host is already linked.
    /// It does not add Content to the region itself.
    /// </summary>
    public void EndInit()
    {
      if (DesignerProperties.GetIsInDesignMode(this))
        return;

      if (ServiceLocator.Current == null)
        throw new System.InvalidOperationException("Cannot find the service locator.");

      IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

      if (regionManager == null)
        throw new System.InvalidOperationException("Cannot find the region manager.");

      _isInitialized = true;

      FrameworkElement content = Content as FrameworkElement;
      FrameworkElement parent = GetValue(ParentProperty) as FrameworkElement;
      if (content != null && parent != null && content.DataContext == null)
      {
        var valueSource = DependencyPropertyHelper.GetValueSource(content, FrameworkElement.DataContextProperty);
        if (valueSource.BaseValueSource <= BaseValueSource.Default)
          content.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = parent });
      }


      if (parent != null)
      {
        parent.Unloaded += parent_Unloaded;
      }
    }

    public static RegionRegistrar GetRegisterRegion(DependencyObject obj)
    {
      return (RegionRegistrar)obj.GetValue(RegisterRegionProperty);
    }

    public static void SetRegisterRegion(DependencyObject obj, RegionRegistrar value)
    {
      obj.SetValue(RegisterRegionProperty, value);
    }

    /// <summary>
    /// Set on a host element. The callback links or unlinks a registrar on every change, including
    /// a change to null.
    /// </summary>
    public static readonly DependencyProperty RegisterRegionProperty = DependencyProperty.RegisterAttached(
      "RegisterRegion",
      typeof(RegionRegistrar),
      typeof(RegionRegistrar),
      new UIPropertyMetadata(OnRegisterRegionChanged));

    /// <summary>
    /// Runs once per load because it unsubscribes itself; parent_Loaded subscribes it again. The
    /// registrar is looked up on the host at that moment, so a replaced registrar is still the one
    /// unloaded.
    /// </summary>
    private static void parent_Unloaded(object sender, RoutedEventArgs e)
    {
      FrameworkElement parent = (FrameworkElement)sender;
      parent.Unloaded -= parent_Unloaded;
      RegionRegistrar relRegistrar = parent.GetValue(RelatedRegistrarProperty) as RegionRegistrar;
      if (relRegistrar == null)
        return;
      // Removing the Loaded handler before adding it keeps at most one Loaded subscription if
      // Unloaded fires again.
      parent.Loaded -= parent_Loaded;
      parent.Loaded += parent_Loaded;
      relRegistrar.Unload();
    }

    /// <summary>
    /// Re-adds the registrar's Content after the host loads again. Unloaded is removed and then
    /// added with handledEventsToo true, so it is not doubled and still fires when another handler
    /// marks the event handled. The early return for a missing locator or content comes after this
    /// re-subscription.
    /// </summary>
    private static void parent_Loaded(object sender, RoutedEventArgs e)
    {
      FrameworkElement parent = (FrameworkElement)sender;
      parent.Loaded -= parent_Loaded;
      RegionRegistrar relRegistrar = parent.GetValue(RelatedRegistrarProperty) as RegionRegistrar;
      if (relRegistrar == null)
        return;
      parent.RemoveHandler(FrameworkElement.UnloadedEvent, new RoutedEventHandler(parent_Unloaded));
      parent.AddHandler(
        FrameworkElement.UnloadedEvent,
        new RoutedEventHandler(parent_Unloaded),
        true);
      if (ServiceLocator.Current == null || relRegistrar.Content == null)
        return;
      IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
      if (regionManager != null)
        regionManager.TryAddToRegion(relRegistrar.RegionName, relRegistrar.Content);
    }

    /// <summary>
    /// Clears the host's RelatedRegistrar first, so the host stays unlinked if no locator or region
    /// manager is available. The old registrar loses its host link and its Content leaves the
    /// region. The new one is linked both ways, the host's Unloaded is subscribed, and Content is
    /// added right away whether or not EndInit has run.
    /// </summary>
    private static void OnRegisterRegionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FrameworkElement parent = d as FrameworkElement;

      if (parent == null)
        return;

      if (DesignerProperties.GetIsInDesignMode(d))
        return;

      parent.ClearValue(RelatedRegistrarProperty);

      if (ServiceLocator.Current != null)
      {
        var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
        if (regionManager != null)
        {
          if (e.OldValue != null)
          {
            RegionRegistrar registrar = (RegionRegistrar)e.OldValue;
            registrar.ClearValue(ParentProperty);
            if (registrar.Content != null)
              regionManager.RemoveFromRegion(registrar.RegionName, registrar.Content);
          }

          if (e.NewValue != null)
          {
            RegionRegistrar registrar = (RegionRegistrar)e.NewValue;
            registrar.SetValue(ParentProperty, parent);
            parent.SetValue(RelatedRegistrarProperty, registrar);
            parent.AddHandler(
              FrameworkElement.UnloadedEvent,
              new RoutedEventHandler(parent_Unloaded),
              true);

            FrameworkElement view = registrar.Content as FrameworkElement;
            if (view != null)
            {
              var dataContextSource = DependencyPropertyHelper.GetValueSource(view, FrameworkElement.DataContextProperty);
              // This threshold, unlike the one in OnContentChanged, also replaces an inherited
              // DataContext and skips the null check. A value from any source ranked above
              // Inherited, such as a style or a local value, is kept.
              if (dataContextSource.BaseValueSource <= BaseValueSource.Inherited)
                view.SetBinding(
                  FrameworkElement.DataContextProperty,
                  new Binding("DataContext") { Source = parent });

              // A view with no name scope of its own takes the host's scope, so names declared in
              // the host's markup can be resolved from inside the view.
              if (NameScope.GetNameScope(view) == null)
              {
                var valueSource = DependencyPropertyHelper.GetValueSource(view, NameScope.NameScopeProperty);
                if (valueSource.BaseValueSource <= BaseValueSource.Inherited)
                  NameScope.SetNameScope(view, NameScope.GetNameScope(parent));
              }
            }
            regionManager.TryAddToRegion(registrar.RegionName, registrar.Content);
          }
        }
      }
    }

    /// <summary>
    /// Removes Content from the region but keeps both links, so parent_Loaded can add it back on
    /// the next load.
    /// </summary>
    public void Unload()
    {
      IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

      if (regionManager == null || Content == null)
        return;

      regionManager.RemoveFromRegion(RegionName, Content);
    }


    #region ISupportInitialize Members
    /// <summary>
    /// Nothing is prepared here; all initialization work runs in EndInit.
    /// </summary>
    public void BeginInit()
    {
    }
    #endregion
  }
}
