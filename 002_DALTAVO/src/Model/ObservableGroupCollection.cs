using System.Collections.ObjectModel;

namespace DALTAVO.Model
{
    /// <summary>
    /// Nothing assigns _key, so Key always returns default(S).
    /// </summary>
    public class ObservableGroupCollection<S, T> : ObservableCollection<T>
    {
        private readonly S _key;
        public S Key { get { return _key; } }
    }
}
