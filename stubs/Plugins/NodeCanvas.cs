// Stand-in for NodeCanvas behaviour trees: the owner component only. Its graph asset is not here;
// the calls the graphs make are typed with the example's "send" command.
using UnityEngine;

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTreeOwner : MonoBehaviour { }
}
