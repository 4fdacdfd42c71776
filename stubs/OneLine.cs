// Stand-in for the OneLine inspector add-on, written for this build: src only marks fields with [OneLine.OneLine],
// which draws an array element on one inspector line in the editor; there is no editor here, so it changes nothing.
namespace OneLine
{
    public class OneLineAttribute : UnityEngine.PropertyAttribute
    {
    }
}
