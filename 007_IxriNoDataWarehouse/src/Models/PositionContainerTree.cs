/*
 * Builds a tree of a process's positions below a given container position. A node's children are
 * the positions whose parent hashcode equals the node's hashcode. A child whose article summary is
 * a container gets its own subtree, and every other child becomes a leaf. The process's positions
 * are loaded first when they are not loaded yet.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionContainerTree : TreeNode<Position>
    {
        public PositionContainerTree(Position item, PositionContainerTree parent, List<PositionContainerTree> children) : base(item, parent, children)
        {
        }

        public static PositionContainerTree BuildPositionContainerTree(Position containerPosition, Process process)
        {
            // Loads only when positions are missing, so an already loaded process keeps its
            // current positions.
            if (!process.PositionsLoaded)
            {
                process.Load(false, true, false, false, false, false, false, false, false, false, false);
            }

            // Every node in this tree, root or child, is created with null as its parent argument.
            return new PositionContainerTree(containerPosition, null, buildBranches(containerPosition, process));
        }
        private static List<PositionContainerTree> buildBranches(Position containerPosition, Process process)
        {
            var positions = process.Positions.Where(p => p.ParentPositionHashcode == containerPosition.Hashcode).ToList();
            List<PositionContainerTree> returnTrees = new List<PositionContainerTree>();
            foreach (Position position in positions)
            {
                // A position without an article summary is always a leaf, and recursion goes
                // deeper only through container positions.
                if (position.ArticleSummary != null && position.ArticleSummary.ArticleVariation == ArticleVariation.Container)
                {
                    returnTrees.Add(new PositionContainerTree(position, null, buildBranches(position, process)));
                }
                else
                {
                    returnTrees.Add(new PositionContainerTree(position, null, null));
                }

            }
            return returnTrees;
        }
    }
}
