/*
 * Turns a flat list of delivery status helpers, each linking a position hashcode to a source
 * position hashcode, into a list of position trees. The roots are the distinct source hashcodes
 * that no helper names as its own position, plus sources of helpers that point to themselves. Each
 * node's children are the positions that name it as their source, built recursively. Hashcodes are
 * resolved through the supplied dictionary. Those missing from it are collected as notices, which
 * go to the exception log only when nothing at all could be built at that level.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionDeliveryStatusTree : TreeNode<Position>
    {
        public PositionDeliveryStatusTree(Position item, PositionDeliveryStatusTree parent, List<PositionDeliveryStatusTree> children) : base(item, parent, children)
        {
        }

        public static List<PositionDeliveryStatusTree> BuildDeliveryStatusTreesForHelpers(List<ArticleDeliveryStatusHelper> helpers, DataCollection dataCollection, Dictionary<string, Position> positionDictionary)
        {
            // Example with source→position pairs A→A, A→B and B→C: A qualifies twice and is kept
            // once, while B is excluded because a helper lists B as its position. The start list
            // is therefore just A. A source no helper points to, such as X in X→D, also starts a
            // tree.
            List<string> startPositions = helpers
                .Where(adsh => !helpers.Any(h => h.PositionHashcode == adsh.SourcePositionHashcode) || adsh.PositionHashcode == adsh.SourcePositionHashcode).Select(adsh => adsh.SourcePositionHashcode).Distinct().ToList();
            List<PositionDeliveryStatusTree> returnTrees = new List<PositionDeliveryStatusTree>();
            StringBuilder exceptionStringBuilder = new StringBuilder();
            foreach (string oneStartPosition in startPositions)
            {
                // Null start hashcodes, and hashcodes absent from the dictionary, produce no tree
                // and only a notice.
                if (oneStartPosition != null && positionDictionary.ContainsKey(oneStartPosition))
                {
                    returnTrees.Add(new PositionDeliveryStatusTree(positionDictionary[oneStartPosition], null, BuildBranches(oneStartPosition, helpers, dataCollection, positionDictionary)));
                }
                else
                {
                    exceptionStringBuilder.AppendLine($"Notice: tried to unnecessarily build position delivery branch for missing SourcePositionHashcode {oneStartPosition}.");
                }
            }
            // Notices are written only when no tree was built and a configuration exists. Once at
            // least one root resolves, the notices for the others are dropped.
            if (returnTrees.Count == 0 && Configuration.Instance != null && exceptionStringBuilder.Length > 0)
            {
                new ExceptionLog(exceptionStringBuilder.ToString(), Configuration.Instance.LogPath);
            }
            return returnTrees;
        }
        /// <summary>
        /// currentHelper holds a source position hashcode, not a helper object.
        /// </summary>
        private static List<PositionDeliveryStatusTree> BuildBranches(string currentHelper, List<ArticleDeliveryStatusHelper> helpers, DataCollection dataCollection, Dictionary<string, Position> positionDictionary)
        {
            List<PositionDeliveryStatusTree> returnTrees = new List<PositionDeliveryStatusTree>();
            // Self-referencing helpers are left out here, so a root that is its own source does
            // not appear again as its own child. A position reached through several helpers
            // appears once.
            var subHelpers = helpers.Where(adsh => adsh.SourcePositionHashcode == currentHelper && adsh.SourcePositionHashcode != adsh.PositionHashcode).Select(adsh => adsh.PositionHashcode).Distinct().ToList();
            StringBuilder exceptionStringBuilder = new StringBuilder();
            foreach (var subHelper in subHelpers)
            {
                if (subHelper != null && positionDictionary.ContainsKey(subHelper))
                {
                    returnTrees.Add(new PositionDeliveryStatusTree(positionDictionary[subHelper], null, BuildBranches(subHelper, helpers, dataCollection, positionDictionary)));
                }
                else
                {
                    exceptionStringBuilder.AppendLine($"Notice: tried to unnecessarily build position delivery branch for missing SourcePositionHashcode {subHelper}");
                }
            }
            // Same logging rule as for the roots, applied to the children of this one node.
            if (returnTrees.Count == 0 && Configuration.Instance != null && exceptionStringBuilder.Length > 0)
            {
                new ExceptionLog(exceptionStringBuilder.ToString(), Configuration.Instance.LogPath);
            }
            return returnTrees;
        }
    }
}
