// Namespaces that files of 001 import and nothing of theirs uses: declared here so the imports resolve.
namespace ZaltaTo.Captin.Client.Exceptions { }
namespace ZaltaTo.Captin.Client.Extensions { }
namespace ZaltaTo.Captin.Client.Services.Hub { }
namespace ZaltaTo.Captin.Client.Services.Repository { }
namespace ZaltaTo.Captin.Infrastructure.Interface { }
namespace ZaltaTo.Captin.Messages.Events { }
namespace ZaltaTo.Captin.Models.Interface { }
namespace ZaltaTo.Captin.Models.Members { }
namespace ZaltaTo.Captin.Shared { }
namespace ZaltaTo.Captin.Utility { }
