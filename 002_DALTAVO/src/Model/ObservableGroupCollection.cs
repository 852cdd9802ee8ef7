using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALTAVO.Model
{
    /// <summary>
    /// A collection of items grouped under a common key.
    /// </summary>
    public class ObservableGroupCollection<S, T> : ObservableCollection<T>
    {
        private readonly S _key;
        public S Key { get { return _key; } }

        public ObservableGroupCollection()
        {
        }

        public ObservableGroupCollection(S key, IEnumerable<T> items) : base(items)
        {
            _key = key;
        }
    }
}
