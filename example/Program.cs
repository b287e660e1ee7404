// The start: builds the scene, then runs the commands typed on standard input, one a line,
// until the end of input.
using System;

Scene scene = new Scene ();
for (string line = Console.ReadLine (); line != null; line = Console.ReadLine ()) {
	string output = scene.run (line);
	if (output != null) {
		Console.WriteLine (output);
	}
}
