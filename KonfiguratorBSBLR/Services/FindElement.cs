/*
 * Collects every descendant of a WPF element in the visual tree whose type is T, walking the tree
 * depth-first by recursion.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace KonfiguratorBSBLR.Services
{
    static class FindElement
    {
        internal static List<T> FindVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                List<T> tempList = null;
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    // The list is created only once a child exists, so a null element or one
                    // without children yields null rather than an empty list. A child that matches
                    // is added before the matches among its own descendants.
                    if (tempList == null) tempList = new List<T>();
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        tempList.Add((T)child);
                    }
                    List<T> childItems = FindVisualChild<T>(child);
                    if (childItems != null && childItems.Count > 0) tempList.AddRange(childItems);
                }
                return tempList;
            }
            return null;
        }
    }
}
