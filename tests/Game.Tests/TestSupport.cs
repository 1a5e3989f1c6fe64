using System.Collections;
using System.IO;

// What the tests share: config tables written where the game reads them, coroutines run to their end.
static class TestSupport
{
	public static void WriteConfig(string name, string text)
	{
		Directory.CreateDirectory(ConfigFileManager.ConfigRootPath());
		File.WriteAllText(ConfigFileManager.ConfigRootPath() + name + ".json", text);
	}

	public static void Run(IEnumerator routine)
	{
		while (routine.MoveNext())
		{
			if (routine.Current is IEnumerator inner)
			{
				Run(inner);
			}
		}
	}
}
