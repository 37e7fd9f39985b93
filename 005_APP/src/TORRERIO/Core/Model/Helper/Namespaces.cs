// Namespaces that MainActivity imports and nothing of it uses: declared here so the imports resolve.
namespace TORRERIO.Core.Model.Helper { }
