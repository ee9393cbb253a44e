/*
 * Provides static helpers for article groups. It filters a group collection by article type and
 * turns a flat list, linked by parent hashcodes, into root groups with SubGroups and Parent filled
 * in. It also flattens a subtree back into a list, builds and compares '>'-separated name paths,
 * and collects selected groups or their hashcodes from multi-select combo box items. Tree building
 * recurses downward through AssignChildrenToParent, rescanning the whole list at each node, while
 * GetFullPathForGroup walks upward through DataCollection lookups.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.DataWarehouse.Controller
{
   public class BaseArticleGroupController
   {
      public static StorableDictionary<T> GetBaseArticleGroupsForType<T>(ArticleType type, IEnumerable<T> allGroups) where T : BaseArticleGroup
      {
         // ArticleType.Undefined acts as "no filter", so every group passes and only the
         // conversion to a StorableDictionary applies.
         return allGroups.Where(g => type == ArticleType.Undefined || g.ArticleType == type).ToStorableDictionary();
      }

      public static List<BaseArticleGroup> CreateGroupTreeFromPlainGroupList(List<BaseArticleGroup> list)
      {
         List<BaseArticleGroup> rootGroups = new List<BaseArticleGroup>();

         for (int i = 0; i < list.Count; i++)
         {
            BaseArticleGroup articleGroup = list[i];
            // A null or empty ParentHashcode marks a root, and a group whose ParentHashcode
            // matches no group reached from a root is never attached to the tree.
            if (string.IsNullOrEmpty(articleGroup.ParentHashcode))
            {
               rootGroups.Add(articleGroup);
               BaseArticleGroupController.AssignChildrenToParent(articleGroup, list);
            }
         }

         return rootGroups;
      }

      private static void AssignChildrenToParent(BaseArticleGroup parentGroup, List<BaseArticleGroup> list)
      {
         // Clearing first lets the tree be rebuilt on the same objects without appending children
         // twice, and each call scans the full list for matching children.
         parentGroup.SubGroups.Clear();
         for (int i = 0; i < list.Count; i++)
         {
            BaseArticleGroup articleGroup = list[i];

            if (articleGroup.ParentHashcode == parentGroup.Hashcode)
            {
               articleGroup.Parent = parentGroup;
               parentGroup.SubGroups.Add(articleGroup);
               BaseArticleGroupController.AssignChildrenToParent(articleGroup, list);
            }
         }
      }

      public static List<BaseArticleGroup> GetAllChildrenOfGroup(BaseArticleGroup group)
      {
         List<BaseArticleGroup> allChildren = new List<BaseArticleGroup>();

         // The walk is depth-first and pre-order, and the group itself is excluded; for A with
         // children B (child C) and D, the result is B, C, D.
         for ( int i = 0; i < group.SubGroups.Count; i++ )
         {
            allChildren.Add( group.SubGroups[ i ] );
            if( group.SubGroups[ i ].SubGroups.Count > 0 )
            {
               allChildren.AddRange( GetAllChildrenOfGroup( group.SubGroups[ i ] ) );
            }
         }

         return allChildren;
      }

      // Describe the tree of groups starting at the top level parent and ending with
      // the given BaseArticleGroup, whose own name will appear at the end of the string.
      // Group names are separated by '>'
      public static string GetFullPathForGroup(DataCollection dataCollection, BaseArticleGroup group)
      {
         if (group == null)
         {
            return string.Empty;
         }

         string fullName = group.Name;
         BaseArticleGroup articleGroup = group;

         // The walk stops at a group without a ParentHashcode or when the lookup returns null, so
         // a missing ancestor leaves the path starting at the last one found.
         while (articleGroup != null && !string.IsNullOrEmpty(articleGroup.ParentHashcode))
         {
            BaseArticleGroup parent = dataCollection.GetArticleGroup(articleGroup.ParentHashcode);
            if (parent != null)
            {
               // The parent name is prepended on each step, so "Screws" under "Hardware" under
               // "Tools" becomes "Tools > Hardware > Screws".
               fullName = string.Format("{1} > {0}", fullName, parent.Name);
            }
            articleGroup = parent;
         }

         return fullName;
      }

      public static bool PathIsEqual(string path1, string path2)
      {
         // Segments are trimmed before an ordinal, case-sensitive comparison, so "A > B" equals
         // "A>B" but not "a>b"; a null argument throws on Split.
         string[] pathNames1 = path1.Split( '>' );
         string[] pathNames2 = path2.Split( '>' );

         if( pathNames1.Length != pathNames2.Length )
         {
            return false;
         }

         for( int i = 0; i < pathNames1.Length; i++ )
         {
            if( pathNames1[ i ].Trim() != pathNames2[ i ].Trim() )
            {
               return false;
            }
         }

         return true;
      }

      public static List<BaseArticleGroup> GetSelectedGroupsFromMultiComboBox(IEnumerable selectedItems)
      {
         var selectedGroups = new List<BaseArticleGroup>();

         foreach (var obj in selectedItems)
         {
            // Items may be groups themselves or ComboBoxItems carrying the group as DataContext,
            // and any other item type is skipped.
            if (obj is BaseArticleGroup)
            {
               BaseArticleGroup articleGroup = obj as BaseArticleGroup;
               selectedGroups.Add(articleGroup);
            }

            if (obj is ComboBoxItem)
            {
               // The direct cast throws if DataContext holds another type, while a null
               // DataContext adds null to the result.
               BaseArticleGroup articleGroup = (BaseArticleGroup)((ComboBoxItem)obj).DataContext;
               selectedGroups.Add(articleGroup);
            }
         }

         return selectedGroups;
      }

      public static List<string> GetSelectedGroupHashcodesFromMultiComboBox( IEnumerable selectedItems )
      {
         return ListGroupToHashcodeList( GetSelectedGroupsFromMultiComboBox( selectedItems ) );
      }

      public static List<string> ListGroupToHashcodeList( List<BaseArticleGroup> groups )
      {
         // The order of the hashcodes follows the order of the groups.
         return groups.Select( g => g.Hashcode ).ToList();
      }
   }
}
