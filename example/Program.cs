/*
 * Runs the pathfinding script or the connect button from the command line, playing the engine's
 * part. "path W H SX SY FX FY [noise]" builds a BFSPath, sets the map and the two ends, can add
 * noise, and prints the route. "connect X Y" feeds one click to the button beside a sign-in helper
 * and then signs out. Any other arguments print the usage and return 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the engine's part: attaches the scripts to a GameObject, delivers the click and the frame,
/// and calls the pathfinding as a game script would.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length >= 7 && args[0] == "path")
        {
            BFSPath path = new GameObject().AddComponent<BFSPath>();
            path.Start();
            path.setMapSize(int.Parse(args[1]), int.Parse(args[2]));
            path.setDestination(int.Parse(args[3]), int.Parse(args[4]), int.Parse(args[5]), int.Parse(args[6]));
            if (args.Length > 7 && args[7] == "noise")
            {
                path.generateNoise();
            }
            List<int> route = path.findPath();
            if (route == null)
            {
                Console.WriteLine("No route");
                return 0;
            }
            List<string> points = new List<string>();
            // The route is a flat list of x, y pairs, so the loop steps by two and would skip an
            // odd last value; for example, [4, 3, 3, 3] prints "4.3, 3.3".
            for (int i = 0; i + 1 < route.Count; i += 2)
            {
                points.Add(route[i] + "." + route[i + 1]);
            }
            Console.WriteLine("Route : " + string.Join(", ", points));
            return 0;
        }
        if (args.Length == 3 && args[0] == "connect")
        {
            GameObject gameObject = new GameObject();
            SignInHelper helper = gameObject.AddComponent<SignInHelper>();
            JSUseExample button = gameObject.AddComponent<JSUseExample>();
            GUI.click = (float.Parse(args[1]), float.Parse(args[2]));
            button.OnGUI();
            // Clearing the click keeps any later Button call from treating it as still pending.
            GUI.click = null;
            helper.SignOut();
            return 0;
        }
        Console.WriteLine("usage: path W H SX SY FX FY [noise]");
        Console.WriteLine("       connect X Y");
        return 1;
    }
}
