using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

// The game, engine, host and test assemblies loaded afresh, as a new process of the program has them:
// every static starts new, and the other tests' state is left alone.
class FreshGame : AssemblyLoadContext
{
	static readonly string[] Own = { "Game", "UnityEngine", "Plugins", "example", typeof(FreshGame).Assembly.GetName().Name };

	public FreshGame() : base(true) { }

	protected override Assembly Load(AssemblyName name) =>
		Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;

	public Type Type(string name) => Own.Select(a => LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);
}
