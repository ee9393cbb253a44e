/*
 * Looks up container relationships through the collection's ContainerArticleChildren index and
 * expands a container summary into one flat list of all its nested children, with quantities
 * multiplied down the tree. The two GetParents overloads query the same index, one by child
 * article instance and one by child summary. GetFlattenedChildren recurses only into children
 * whose summary is a container variation. It sets each scaled quantity on a clone, not on the
 * summary's own ContainerArticleChild entries.
 */
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public class ContainerArticleChildrenController
    {
        public static List<ContainerArticleChild> GetParents(DataCollection dataCollection, ArticleInstance articleInstance)
        {
            return dataCollection.ContainerArticleChildren.Index.GetIndexed(cac => cac.ChildArticle, articleInstance).ToList();
        }

        public static List<ContainerArticleChild> GetParents(DataCollection dataCollection, ArticleSummary articleSummary)
        {
            List<ContainerArticleChild> parentContainers = new List<ContainerArticleChild>();

            parentContainers.AddRange(dataCollection.ContainerArticleChildren.Index.GetIndexed(cac => cac.ChildSummary, articleSummary));

            return parentContainers;
        }

        public static List<ContainerArticleChild> GetFlattenedChildren(ArticleSummary summary, decimal multiplier = 1.0M, List<ContainerArticleChild> alreadyCollectedChildren = null)
        {
            List<ContainerArticleChild> flattenedChildren = new List<ContainerArticleChild>();

            if (alreadyCollectedChildren == null)
            {
                alreadyCollectedChildren = new List<ContainerArticleChild>();
            }

            foreach (ContainerArticleChild child in summary.ContainerArticleChildren)
            {
                // Entries are matched by child summary hashcode, so a summary already collected at
                // this level or by an enclosing call is skipped. Two children with no summary both
                // compare as null, so only the first of them is kept.
                if (!alreadyCollectedChildren.Exists(c => c.ChildSummary?.Hashcode == child.ChildSummary?.Hashcode))
                {
                    ContainerArticleChild containerArticleChild = new ContainerArticleChild();
                    child.Clone(ref containerArticleChild);

                    // Example: a child with quantity 2 under a multiplier of 3 becomes 6, and that
                    // 6 is the multiplier passed down to its own children.
                    containerArticleChild.Quantity = child.Quantity * multiplier;

                    flattenedChildren.Add(containerArticleChild);
                    alreadyCollectedChildren.Add(containerArticleChild);

                    // The nested call gets a copy of the collected list. Entries added inside that
                    // branch are therefore not seen by siblings checked later at this level.
                    if (child.ChildSummary?.ArticleVariation == ArticleVariation.Container)
                    {
                        // Collect its children
                        flattenedChildren.AddRange(GetFlattenedChildren(child.ChildSummary, containerArticleChild.Quantity, alreadyCollectedChildren.ToList()));
                    }
                }
            }

            return flattenedChildren;
        }
    }
}
