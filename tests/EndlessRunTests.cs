using UnityEngine;
using Xunit;

public class EndlessRunTests
{
    [Fact]
    public void EndlessRun() => Fresh.Run(EndlessRunBody);

    private static void EndlessRunBody()
    {
        var session = new Session();
        session.Do("click Play");
        Assert.True(session.PassHoop());
        Assert.True(session.PassHoop());
        Assert.True(session.PassHoop());
        System.Console.WriteLine(session.Output);
        System.Console.WriteLine(Kernel.i.GetScore());
    }
}
