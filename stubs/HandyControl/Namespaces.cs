// Stand-in for HandyControl, written from the program's uses. The program imports these
// namespaces (using HandyControl.Tools; ...) but calls nothing in them; each holds one marker
// type so that the imports resolve.
namespace HandyControl.Tools { internal static class NamespaceMarker { } }
namespace HandyControl.Tools.Extension { internal static class NamespaceMarker { } }
namespace HandyControl.Tools.Converter { internal static class NamespaceMarker { } }
namespace HandyControl.Tools.Interop { internal static class NamespaceMarker { } }
namespace HandyControl.Themes { internal static class NamespaceMarker { } }
namespace HandyControl.Properties.Langs { internal static class NamespaceMarker { } }
