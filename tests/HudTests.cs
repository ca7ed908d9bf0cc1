using Xunit;
using Xunit.Abstractions;
public class Scratch
{
	ITestOutputHelper o; public Scratch(ITestOutputHelper o){this.o=o;}
	[Fact]
	public void T()
	{
		Game.Boot();
		Play.Start();
		var e = GameManager.GetAllSpawnedEnemies()[0].GetComponent<EnemyVital>();
		o.WriteLine(e.Hp + " " + Play.Enemies());
		Play.TapEnemy("0"); Game.Run("wait 1");
		o.WriteLine(e.Hp + " " + Play.Enemies());
		Play.TapEnemy("1"); 
		o.WriteLine(e.Hp + " " + Play.Enemies());
		Game.Run("wait 1");
		o.WriteLine(e.Hp + " " + Play.Enemies());
		foreach (var p in new[]{"900 500","700 300","600 200","300 300","100 600"}) o.WriteLine(Game.Run("tap "+p+" 0"));
	}
}
