/*
 * Base link in a chain of condition checks. Each handler keeps the next one, and the default
 * Handle passes the request on, answering true once the chain ends.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.ConditionHandler
{
    public abstract class ConditionRequestHandler : IConditionRequestHandler
    {
        private IConditionRequestHandler _nextRequestHandler;

        /// <summary>
        /// Returns the handler it was given, so links can be chained, as in
        /// a.SetNext(b).SetNext(c).
        /// </summary>
        public IConditionRequestHandler SetNext(IConditionRequestHandler requestHandler)
        {
            _nextRequestHandler = requestHandler;
            return requestHandler;
        }

        public virtual bool Handle(ConditionRequest request)
        {
            return _nextRequestHandler is null || _nextRequestHandler.Handle(request);
        }
    }
}
