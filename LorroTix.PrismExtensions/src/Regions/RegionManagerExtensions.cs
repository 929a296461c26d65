/*
 * Adds and removes views in named Prism regions without throwing for a missing region, a view that
 * is already present, or one that is absent; the bool result tells whether the call acted. When a
 * WPF Application exists and the caller is not on its dispatcher thread, the change is marshalled
 * there with Dispatcher.Invoke, which blocks until it completes.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Regions;

namespace LorroTix.PrismExtensions.Regions
{
  public static class RegionManagerExtensions
  {
    /// <summary>
    /// Returns false when the region is not registered or does not hold the view. Returns true
    /// after removal, whether the removal ran directly or through the dispatcher.
    /// </summary>
    public static bool RemoveFromRegion(this IRegionManager regionManager, string regionName, object view)
    {
      if (regionManager == null)
        throw new ArgumentNullException("regionManager");
      if (view == null)
        throw new ArgumentNullException("view");
      if (!regionManager.Regions.ContainsRegionWithName(regionName))
        return false;
      var targetRegion = regionManager.Regions[regionName];
      if (targetRegion.Views.Contains(view))
      {
        // Without a current Application, the region call runs on the calling thread.
        if (System.Windows.Application.Current != null && !System.Windows.Application.Current.Dispatcher.CheckAccess())
          System.Windows.Application.Current.Dispatcher.Invoke(new Action<object>(targetRegion.Remove), view);
        else
          targetRegion.Remove(view);
        return true;
      }
      return false;
    }
    /// <summary>
    /// A view already in the region is skipped, so repeated calls, such as RegionRegistrar's load
    /// handling, add it only once.
    /// </summary>
    public static bool TryAddToRegion(this IRegionManager regionManager, string regionName, object view)
    {
      if (regionManager == null)
        throw new ArgumentNullException("regionManager");
      if (view == null)
        throw new ArgumentNullException("view");
      if (!regionManager.Regions.ContainsRegionWithName(regionName))
        return false;
      var targetRegion = regionManager.Regions[regionName];
      if (targetRegion.Views.Contains(view))
        return false;
      if (System.Windows.Application.Current != null && !System.Windows.Application.Current.Dispatcher.CheckAccess())
        System.Windows.Application.Current.Dispatcher.Invoke(new Func<object, IRegionManager>(targetRegion.Add), view);
      else
        targetRegion.Add(view);
      return true;
    }
    /// <summary>
    /// Works like the two-argument overload but registers the view under viewName through the
    /// region's named Add.
    /// </summary>
    public static bool TryAddToRegion(this IRegionManager regionManager, string regionName, object view, string viewName)
    {
      if (regionManager == null)
        throw new ArgumentNullException("regionManager");
      if (view == null)
        throw new ArgumentNullException("view");
      if (!regionManager.Regions.ContainsRegionWithName(regionName))
        return false;
      var targetRegion = regionManager.Regions[regionName];
      if (targetRegion.Views.Contains(view))
        return false;
      if (System.Windows.Application.Current != null && !System.Windows.Application.Current.Dispatcher.CheckAccess())
        System.Windows.Application.Current.Dispatcher.Invoke(new Func<object, string, IRegionManager>(targetRegion.Add), view, viewName);
      else
        targetRegion.Add(view, viewName);
      return true;
    }
  }
}
