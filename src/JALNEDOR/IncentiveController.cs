using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR
{
    /// <summary>
    /// Asks the server whether an incentive is due for this user and reports the verdict, with
    /// the reply, to each IIncentiveEvent listener.
    /// </summary>
    public class IncentiveController
    {
        private readonly List<IIncentiveEvent> _events;

        public IncentiveJson Result { get; private set; }

        public IncentiveController(params IIncentiveEvent[] events)
        {
            _events = new List<IIncentiveEvent>(events);
        }

        public void Judge(string generateId)
        {
            new JsonController<IncentiveJson>(Url.Incentive("Judge"),
                json =>
                {
                    Result = json;
                    foreach (var e in _events) e.OnJudge(json.judge, this);
                },
                () =>
                {
                    foreach (var e in _events) e.OnJudge(false, this);
                },
                "generateId", generateId);
        }
    }

    [Serializable]
    public class IncentiveJson : JsonBase
    {
        public bool judge;
        public int incentiveId;
        public int rewardType;
        public int rewardValue;
    }
}
