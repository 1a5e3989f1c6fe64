/*
 * Row subclass whose constructor only sets behavior_ and whose Start is empty; all row behaviour
 * is inherited.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Base
{
    public class EidolonForumEvaluateItemController : EidolonForumEvaluateItemBaseController
    {
        public EidolonForumEvaluateItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

        public void Start()
        {

        }
    }
}
