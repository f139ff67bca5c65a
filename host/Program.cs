// The host program: the engine's part of the game, and no more (see ../shared/DESIGN.md, "The host").
namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
