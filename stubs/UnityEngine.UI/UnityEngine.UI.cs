// Stand-in for the UnityEngine.UI namespace: src/ only names it in a using line.
namespace UnityEngine.UI
{
    class UINamespace { }
}
