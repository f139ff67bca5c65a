/*
 * Callback that takes a command's parameter strings and returns a string result.
 */
namespace Assets.Scripts.System.Application
{
    public delegate string CommandHandler(string[] commandparams);
}
