#pragma warning disable 1591

namespace Camera2View.DroidLib {
    
    
    /// <summary>
    ///  Fake class for intellisense
    /// </summary>
    public partial class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
    }
}
#pragma warning restore 1591
