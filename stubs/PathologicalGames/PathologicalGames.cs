// Stand-in for the PathologicalGames (PoolManager) namespace: src/ only names it in a using line.
namespace PathologicalGames
{
    class PoolManagerNamespace { }
}
