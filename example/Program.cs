using System;
using UnityEngine;

// The engine's part: loads the first level and plays it for ten seconds, passing the player's input
// to the scripts as Unity's event system would.
Level level = new Level();
Rigidbody2D body = level.ship.GetComponent<Rigidbody2D>();
float nextLine = 1;
for (int frame = 1; Time.time < 10; frame++)
{
    if (frame == 60)
    {
        Input.Press(new Vector3(4, 3));
    }
    if (frame == 100 || frame == 400)
    {
        if (level.speedToggle.interactable)
        {
            level.speedToggle.isOn = !level.speedToggle.isOn;
        }
    }
    if (frame == 150 || frame == 155)
    {
        level.ui.DebugPause();
    }
    Engine.Frame();
    if (Time.time >= nextLine - 0.001f)
    {
        Vector3 position = level.ship.transform.position;
        Console.WriteLine($"{Time.time:0.0} s: ship at ({position.x:0.00}, {position.y:0.00}) speed {body.velocity.x:0.00} | {level.ui.HealthText.text} | {level.ui.ScoreText.text}");
        nextLine++;
    }
}
level.ui.StartLevel("Level2");
