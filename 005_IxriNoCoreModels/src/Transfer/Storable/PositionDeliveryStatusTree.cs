/*
 * Builds trees of positions from delivery-status helpers. Helpers link a position to the position
 * it was sourced from. The public builder picks the root hashcodes and looks them up in the
 * dictionary. BuildBranches then recursively attaches, for each node, the positions whose helpers
 * name that node as their source.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.Core.Models.Transfer.Storable
{
    public class PositionDeliveryStatusTree : TreeNode<Position>
    {
        /// <summary>
        /// Every node built below, including child nodes, is constructed with a null parent.
        /// </summary>
        public PositionDeliveryStatusTree(Position item, PositionDeliveryStatusTree parent, List<PositionDeliveryStatusTree> children) : base(item, parent, children)
        {

        }


        public static List<PositionDeliveryStatusTree> BuildDeliveryStatusTreesForHelpers(List<ArticleDeliveryStatusHelper> helpers, Dictionary<string, Position> positionDictionary)
        {
            // A source hashcode becomes a root when its helper points to itself, or when no helper
            // has that source as its own position. For example, the helpers (A from A), (B from A)
            // and (C from B) give only A, because A and B both appear as some helper's position.
            var mainNodeHashcodes = helpers.Where(adsh => !(helpers.Any(h => h.PositionHashcode == adsh.SourcePositionHashcode)) || adsh.PositionHashcode == adsh.SourcePositionHashcode).Select(adsh => adsh.SourcePositionHashcode).Distinct().ToList();

            List<PositionDeliveryStatusTree> res = new List<PositionDeliveryStatusTree>();

            foreach (var item in mainNodeHashcodes)
            {
                // Roots that are null or missing from the dictionary are skipped together with
                // their whole subtree.
                if (item != null && positionDictionary.ContainsKey(item))
                {
                    res.Add(new PositionDeliveryStatusTree(positionDictionary[item], null, BuildBranches(item, helpers, positionDictionary)));
                }
            }

            return res;
        }

        private static List<PositionDeliveryStatusTree> BuildBranches(string currentHelper, List<ArticleDeliveryStatusHelper> helpers, Dictionary<string, Position> positionDictionary)
        {
            // Children are the distinct positions whose helpers name the current hashcode as their
            // source, with self-references excluded. Continuing the example, A gives B and B gives
            // C, so the tree is A, then B, then C.
            var deliveriesForPosition = helpers.Where(adsh => adsh.SourcePositionHashcode == currentHelper && adsh.SourcePositionHashcode != adsh.PositionHashcode).Select(adsh => adsh.PositionHashcode).Distinct().ToList();
            List<PositionDeliveryStatusTree> res = new List<PositionDeliveryStatusTree>();
            foreach (var h in deliveriesForPosition)
            {
                if (h != null && positionDictionary.ContainsKey(h))
                {
                    res.Add(new PositionDeliveryStatusTree(positionDictionary[h], null, BuildBranches(h, helpers, positionDictionary)));
                }
            }
            return res;

        }
    }
}
