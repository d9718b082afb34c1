// Example host: does the Unity engine's part for the game's scripts. It builds the scenes (Scenes.cs),
// loads the main menu and runs frames on the commands read from standard input, one a line:
// click NAME, hold KEYS N, wait N, show.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Main()
    {
        Engine.loaded = name => Console.WriteLine("scene: " + name);
        Scenes.Register();
        Engine.Load("Main Menu");
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.quit && (line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "click":
                    Button button = Engine.objects.FirstOrDefault(gameObject => gameObject.name == words[1])?.GetComponent<Button>();
                    if (button == null)
                        Console.WriteLine("no button " + words[1]);
                    else
                        Engine.Frame(button.onClick.Invoke);
                    break;
                case "hold":
                case "wait":
                    Input.held.UnionWith(words[1..^1].Select(Enum.Parse<KeyCode>));
                    for (int frame = int.Parse(words[^1]); frame > 0 && !Engine.quit; frame--)
                        Engine.Frame();
                    Input.held.Clear();
                    break;
                case "show":
                    foreach (GameObject gameObject in Engine.objects)
                        Console.WriteLine($"{gameObject.name} {gameObject.tag} ({gameObject.transform.position.x:0.00}, {gameObject.transform.position.y:0.00})");
                    break;
            }
        }
    }
}
