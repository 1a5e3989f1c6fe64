/*
 * The signature of the release callback that OP attaches to each object it hands out.
 */
namespace HTMLEngine
{
    public delegate void ObjectPoolHandler(PoolableObject obj);
}
