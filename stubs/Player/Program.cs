// Player: placeholder until its own issue lands.
public static class Program { public static int Main(string[] args) { return 0; } }
