using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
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

	/// <summary>
	/// Runs the static method test.method(string saveFolder) of this assembly in a FreshGame, as a new process of
	/// the program: its code is typed against the fresh game. Without a folder it gets a new one, removed after.
	/// </summary>
	public static void Run(Type test, string method, string save = null)
	{
		string dir = save ?? Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N"));
		var context = new FreshGame();
		try
		{
			context.Type(test.FullName).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { dir });
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		finally
		{
			context.Unload();
			if (save == null && Directory.Exists(dir)) Directory.Delete(dir, true);
		}
	}

	/// <summary>Several launches of the program, each a FreshGame, on one new save folder, removed after.</summary>
	public static void Launches(Type test, params string[] methods)
	{
		string save = Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N"));
		try
		{
			foreach (string method in methods) Run(test, method, save);
		}
		finally { if (Directory.Exists(save)) Directory.Delete(save, true); }
	}
}
