// The player: stands in for the Unity player. It starts the main script named on the command line and runs frames
// on the commands read from standard input (README, "Running a game").
using System;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: Player <main script>   (GameMainScript, Game04MainScript, Game06MainScript, Game07MainScript)");
    return 2;
}
StandIn.Player.Run(args[0], Console.In, Console.Out);
return 0;
