/*
 * Drives the start level with held keys: the robot walks to the terminal and opens its text file,
 * and the written password decides the door's height.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Theory]
    [InlineData(Level.Password, 4.5f)]
    [InlineData("wrong", 1.5f)]
    public void SavingTheTerminalsPasswordOpensTheDoorOnlyWhenRight(string password, float doorHeight)
    {
        Level.Start();
        Transform door = Object.FindFirstObjectByType<MainDoorTerminal>().transform;
        Hold(KeyCode.D, 60);
        Hold(KeyCode.E, 1);
        string file = Path.Combine(Directory.GetCurrentDirectory(), "Texts", "0.txt");
        Assert.Contains("Password:", File.ReadAllText(file));

        File.WriteAllText(file, "Password: " + password);
        // Waits for a right password to lift the door; the extra frames show that a wrong one
        // leaves it down.
        FramesUntil(() => door.position.y >= 4.5f);
        Frames(60);

        Assert.Equal(doorHeight, door.position.y, 3);
    }
}
