using System;
using System.Collections.ObjectModel;

namespace Common
{
    /// <summary>
    /// An observable collection that can also be searched.
    /// </summary>
    public class ObservableList<T> : ObservableCollection<T>
    {
        #region Methods (1)

        /// <summary>
        /// Returns the first item that matches, or the default value when none does.
        /// </summary>
        public T Find(Predicate<T> match)
        {
            foreach (T item in this)
            {
                if (match(item))
                    return item;
            }
            return default(T);
        }

        #endregion Methods
    }
}
