// Namespaces that files of 004 import and nothing of theirs uses: declared here so the imports resolve.
namespace Captin.FileStreams { }
namespace Captin.Messages { }
namespace GarviTec.CaptinControls.Cells { }
namespace GarviTec.Common { }
namespace GarviTec.Controls.Cells { }
namespace GarviTec.DTO { }
namespace GarviTec.Events { }
namespace GarviTec.Extensions { }
namespace GarviTec.Forms { }
namespace GarviTec.Models.Desktop { }
namespace GarviTec.Resources { }
namespace GarviTec.Resx { }
namespace GarviTec.Styles { }
namespace GarviTec.TorrerioDatas { }
namespace GarviTec.UserControls { }
namespace GarviTec.Utilities { }
namespace GarviTec.Validator { }
namespace GarviTec.ViewModel { }
namespace GarviTec.ViewModels.Desktop { }
namespace GarviTec.Views.AgentManagement { }
namespace GarviTec.Views.Shared { }
namespace ZaltaTo.Captin.Domain.Enums { }
namespace ZaltaTo.Captin.Infrastructure.Utility { }
namespace ZaltaTo.Captin.Models.Asset { }
namespace ZaltaTo.Captin.Models.GoogleMap { }
namespace ZaltaTo.Captin.Models.Projects { }
namespace ZaltaTo.Captin.Models.SideMenuItem { }
namespace ZaltaTo.Captin.Models.WorkPackages { }

// Types that files of 004 import with `using static` and nothing of theirs uses: declared empty so the imports resolve.
namespace GarviTec.Styles { internal static class Converters { } }
namespace GarviTec.ViewModel.BriefTabViewModel { internal static class Tab_Process { } }
