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
	/// Returns what the method returns.
	/// </summary>
	public static object Run(Type test, string method, string save = null)
	{
		string dir = save ?? Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N"));
		var context = new FreshGame();
		try
		{
			return context.Type(test.FullName).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { dir });
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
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

	/// <summary>
	/// Launches of test.method (which returns whether its job was met) on one new save folder until one meets it, at
	/// most n, then the launches of the methods after, on the same folder.
	/// </summary>
	public static void Until(Type test, string method, int n, params string[] after)
	{
		string save = Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N"));
		try
		{
			bool met = false;
			for (int i = 0; i < n && !met; i++) met = (bool)Run(test, method, save);
			Xunit.Assert.True(met, method + ": not met in " + n + " launches");
			foreach (string next in after) Run(test, next, save);
		}
		finally { if (Directory.Exists(save)) Directory.Delete(save, true); }
	}
}
