// Namespaces that files of this assembly import and nothing of theirs uses: declared here so the imports resolve.
namespace Captin.Infrastructure.Repositories.Agency { }
namespace Captin.Infrastructure.Repositories.Configuration { }
namespace Captin.Infrastructure.Repositories.Incident { }
namespace Captin.Infrastructure.Repositories.Team { }
namespace Captin.Infrastructure.Services.File { }
namespace Captin.Infrastructure.Services.WorkRequest { }
namespace ZaltaTo.Captin.Infrastructure.Geospatial { }
namespace ZaltaTo.Captin.Models.ConfigurationManagement { }
