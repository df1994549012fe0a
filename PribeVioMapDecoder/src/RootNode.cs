/*
 * Minimal INode holding only a settable name given at construction.
 */
namespace PribeVio.MapDecoder
{
    public class RootNode : INode
    {
        public string Name { get; set; }

        public RootNode(string ANewName)
        {
            this.Name = ANewName;
        }
    }
}
