// Namespaces that MainActivity imports and nothing of it uses (own-gaps §1b): declared here so the imports resolve.
namespace TORRERIO.Core.Model.Helper { }
