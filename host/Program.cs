// The console player: loads BootScene (or the scene named by the first argument), then runs typed commands from stdin.
namespace Host
{
	static class Program
	{
		static void Main(string[] args)
		{
			Player.Register();
			UnityEngine.EngineHost.LoadScene(args.Length > 0 ? args[0] : "BootScene");
			string line;
			while ((line = System.Console.ReadLine()) != null) Player.Command(line);
		}
	}
}
