// The linked sources import these namespaces without using them; declaring them empty lets those
// files compile here unchanged.
namespace System.Windows.Controls { }
namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
namespace OnlinePlots.Diagrams { }
namespace OnlinePlots.Plots.Elements { }
