public class ConsoleController
{
    /// <summary>
    /// Holds one console command's handler, its candidate parameters, and whether it takes several
    /// arguments.
    /// </summary>
    class Command
    {
        public CommandHandler handler = null;
        public string[] paramCandidates;
        public bool multipleArgs = false;
    }
}
