using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace KonfiguratorKalendarza.Services
{
    static class FindElement
    {
        //Używane do przeszukiwania głównego okna aplikacji
        internal static List<T> FindVisualChild<T>(this DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj != null)
            {
                List<T> elementList = null;

                // The list is created lazily, so a node with no visual children returns null
                // instead of an empty list. Callers must handle null for leaf nodes and for a null
                // root.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    if (elementList == null)
                        elementList = new List<T>();

                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

                    // The element is collected before its own subtree is searched, so the result
                    // follows depth-first pre-order. A matching element that contains further
                    // matches appears before them.
                    if (child != null && child is T) // if the child is type of T then return it
                    {
                        elementList.Add((T)child);
                    }

                    List<T> childElementList = FindVisualChild<T>(child); // recursively find its childern of type T
                    // The null check is required because leaf children return null from the
                    // recursive call.
                    if (childElementList != null && childElementList.Count > 0) // if child has children of type T, add it the list
                        elementList.AddRange(childElementList);
                }

                return elementList;
            }
            else
                return null;
        }
    }
}
