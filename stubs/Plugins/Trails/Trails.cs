// Stands in for the trail-effect plug-in: soundManager.cs only imports its namespace.
namespace PigeonCoopToolkit.Effects.Trails { internal sealed class TrailsNamespaceMarker { } }
