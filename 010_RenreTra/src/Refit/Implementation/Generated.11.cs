using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Reflection;
using System.Linq.Expressions;
namespace Refit.Implementation;
/// <summary>
/// This type guarantees that all of the references that need to be preserved for the RenreTra.LocalDataRefitInternalGenerated assembly are preserved when trimming is enabled.
/// </summary>
[ExcludeFromCodeCoverage]
[RenreTra.LocalDataRefitInternalGenerated.Preserve]
[EditorBrowsable(EditorBrowsableState.Never)]
[DebuggerNonUserCode]
[Obfuscation(Exclude = true)]
static partial class Generated
{
}
