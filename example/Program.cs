// The start: dotnet run --project example -- [seconds] [RELAX] [fruitonly] [pause]
using System;
using System.Linq;
using UnityEngine;

float seconds = args.Length > 0 && float.TryParse (args [0], out float given) ? given : 15;
if (args.Contains ("RELAX"))
	SharedSettings.strMode = "RELAX";
Scene scene = new Scene (args.Contains ("fruitonly"), args.Contains ("pause"));
Console.WriteLine ("gravity {0}", Physics.gravity);
scene.Run (seconds);
