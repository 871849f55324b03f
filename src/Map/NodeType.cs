/*
 * Lists the kinds a map node can be, stored in Node.nodeType.
 */
namespace Map
{
    public enum NodeType { Enemy, WeaklyEnemy, EliteEnemy, RestSite, Treasure, Merchant, Upgrade, Event, Boss }
}
