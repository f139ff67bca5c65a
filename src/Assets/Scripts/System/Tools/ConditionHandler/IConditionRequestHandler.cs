/*
 * Chain link answering a ConditionRequest with a bool; SetNext returns a handler so SetNext calls
 * can be chained.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.ConditionHandler
{
    public interface IConditionRequestHandler
    {
        IConditionRequestHandler SetNext(IConditionRequestHandler conditionRequestHandler);

        bool Handle(ConditionRequest request);
    }
}
