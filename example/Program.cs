using System;
using UnityEngine;

public static class Program {
    public static void Main() {
        var scene = new MainScene().Load();
        scene.Play();
        Console.WriteLine(GameManager.instance.gameState);
    }
}
