using Xunit;
using Xunit.Abstractions;

public class Explore : Game
{
    readonly ITestOutputHelper output;
    public Explore(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Battle()
    {
        StartLevel("Boar", "FT", "Fox", "BT", "Hawk", "FB", "Goat", "BB");
        Walk("5,2", "5,6", "5,10", "5,13", "3,13", "2,14");
        output.WriteLine(Screen);
        Press("Fight");
        output.WriteLine(Screen);
        for (int i = 0; i < 8; i++)
        {
            string r = Host.Tap(BattleLogicController.Instance.activeUnit is Goat ? "H-FT" : (BattleLogicController.Instance.teams[1].units[2] != null && !BattleLogicController.Instance.teams[1].units[2].IsDead ? "E-FT" : "E-BT"));
            output.WriteLine("tap: " + r);
            output.WriteLine(Screen);
        }
    }
}
