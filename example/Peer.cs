using System;

// The example's "peer" commands: a remote player played by the network stand-in's loopback.
public static class Peer {
    public static void Run(string arguments) {
        Console.WriteLine("peer: not yet");
    }
}
