/*
 * Fills WPF tree views and combo boxes with the agent hierarchy, selects combo entries by user,
 * and moves reminders away from given users. Both fill paths first turn the flat PersonUser list
 * into a tree with PersonUser.CreateAgentsHierarchyTreeFromPlainPersonUserList, then walk it
 * recursively and sort each level by Username. The two select methods match the two kinds of
 * DataContext the combo fill can store: a hashcode string or the PersonUser itself. Reminder
 * reassignment runs on a background thread, hands each reminder from a user to other users in the
 * hierarchy, and stores all changed reminders in one call at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller {
  public class AgentsHierarchyController {
    #region Constants

    /// <summary>
    /// Prefix added once per hierarchy depth to a combo entry's text, so an entry at depth 2 starts
    /// with six spaces.
    /// </summary>
    private const string COMBOXINDENTATION = "   ";

    #endregion

    #region Public methods

    /// <summary>
    /// Replaces every item of the tree view with the hierarchy built from the list. The top level
    /// and the first child level are sorted by user name here; deeper levels are sorted while they
    /// are built.
    /// </summary>
    public static void AugmentTreeViewHierachyFromPersonUsers(TreeView treeView, List<PersonUser> list) {
      var createdTreeViewItems =
        CreateTreeViewItemFromPersonUsers(PersonUser.CreateAgentsHierarchyTreeFromPlainPersonUserList(list));

      treeView.Items.Clear();

      for (var i = 0; i < createdTreeViewItems.Count; i++) {
        treeView.Items.Add(createdTreeViewItems[i]);

        // "DataContext.Username" is a property path evaluated on each child TreeViewItem, whose
        // DataContext is the PersonUser set in CreateTreeViewItemForPersonUser.
        createdTreeViewItems[i].Items.SortDescriptions.Clear();
        createdTreeViewItems[i].Items.SortDescriptions.Add(new SortDescription("DataContext.Username",
          System.ComponentModel.ListSortDirection.Ascending));
        createdTreeViewItems[i].Items.Refresh();
      }

      treeView.Items.SortDescriptions.Clear();
      treeView.Items.SortDescriptions.Add(new SortDescription("DataContext.Username",
        System.ComponentModel.ListSortDirection.Ascending));
      treeView.Items.Refresh();
    }

    /// <summary>
    /// Builds items depth first for one level of the tree and returns only the ones to show at that
    /// level. An archived user is kept only if they have sub users, so archived leaves drop out
    /// while an archived manager still shows with the team beneath.
    /// </summary>
    private static List<TreeViewItem> CreateTreeViewItemFromPersonUsers(List<PersonUser> personUsers) {
      var treeViewItems = new List<TreeViewItem>();

      for (var i = 0; i < personUsers.Count; i++) {
        var createdTreeViewItem = CreateTreeViewItemForPersonUser(personUsers[i]);

        if (!personUsers[i].IsArchived || personUsers[i].SubUsers.Count > 0) {
          treeViewItems.Add(createdTreeViewItem);
        }

        if (personUsers[i].SubUsers.Count > 0) {
          // Children are built and attached even when this item was not kept above; in that case
          // they leave the tree along with it.
          var createdTreeviewItems = CreateTreeViewItemFromPersonUsers(personUsers[i].SubUsers);

          for (var j = 0; j < createdTreeviewItems.Count; j++) {
            createdTreeViewItem.Items.Add(createdTreeviewItems[j]);
          }

          createdTreeViewItem.Items.SortDescriptions.Clear();
          createdTreeViewItem.Items.SortDescriptions.Add(new SortDescription("DataContext.Username",
            System.ComponentModel.ListSortDirection.Ascending));
          createdTreeViewItem.Items.Refresh();
        }
      }

      return treeViewItems;
    }

    private static TreeViewItem CreateTreeViewItemForPersonUser(PersonUser user) {
      // Header shows the user name, DataContext keeps the PersonUser for sorting, Uid holds the
      // hashcode, and every node starts expanded.
      return new TreeViewItem() {
        Header = user.Username,
        DataContext = user,
        Uid = user.Hashcode,
        IsExpanded = true,
        Opacity = 1,
      };
    }

    /// <summary>
    /// Clears the combo box, puts a blank entry at index 0 so that no user can be chosen, then adds
    /// the hierarchy below it. useHashcode decides what each entry's DataContext holds, and so
    /// which select method can find the entry later.
    /// </summary>
    public static void AugmentHierachicalComboBoxByPersonUsers(ComboBox comboBox,
      List<PersonUser> personUsers, bool useHashcode = true) {
      comboBox.Items.Clear();
      // Sorts the caller's list in place, using PersonUser's default comparison, before the tree
      // is built.
      personUsers.Sort();

      var emptyItem = new ComboBoxItem();
      emptyItem.Content = string.Empty;
      comboBox.Items.Add(emptyItem);

      var personUserHierarchyTree = PersonUser.CreateAgentsHierarchyTreeFromPlainPersonUserList(personUsers);

      AugmentHierachicalComboBoxByPersonUsers(comboBox, personUserHierarchyTree, 0, useHashcode);
    }

    /// <summary>
    /// Pairs with a combo filled with useHashcode true: each DataContext is converted to a string
    /// and compared with the user's hashcode, and the first match is selected. The blank entry has
    /// no DataContext and is skipped; if nothing matches, the selection is left unchanged.
    /// </summary>
    public static void SelectHierachicalComboBoxByPersonUser(ComboBox comboBox, PersonUser personUserToSelect) {
      if (comboBox != null &&
          comboBox.Items.Count > 0 &&
          personUserToSelect != null) {
        for (var i = 0; i < comboBox.Items.Count; i++) {
          if (((ComboBoxItem)comboBox.Items[i]).DataContext != null &&
              string.Compare(Convert.ToString(((ComboBoxItem)comboBox.Items[i]).DataContext),
                personUserToSelect.Hashcode) == 0) {
            comboBox.SelectedItem = comboBox.Items[i];
            break;
          }
        }
      }
    }

    /// <summary>
    /// Pairs with a combo filled with useHashcode false: only entries whose DataContext is a
    /// PersonUser are checked. They are matched by hashcode rather than by reference, and the first
    /// match is selected.
    /// </summary>
    public static void SelectComboBoxItemByPersonUser(ComboBox comboBox, PersonUser personUserToSelect) {
      if (comboBox != null &&
          comboBox.Items.Count > 0 &&
          personUserToSelect != null) {
        for (var i = 0; i < comboBox.Items.Count; i++) {
          if (((ComboBoxItem)comboBox.Items[i]).DataContext != null &&
              ((ComboBoxItem)comboBox.Items[i]).DataContext is PersonUser &&
              string.Compare(((PersonUser)((ComboBoxItem)comboBox.Items[i]).DataContext).Hashcode,
                personUserToSelect.Hashcode) == 0) {
            comboBox.SelectedItem = comboBox.Items[i];
            break;
          }
        }
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Adds one level of users ordered by Username and recurses right after each user, so children
    /// follow their parent in the list. Example: Ann with child Bob, and Bob with child Cy, gives
    /// "Ann", "   Bob", "      Cy".
    /// </summary>
    private static void AugmentHierachicalComboBoxByPersonUsers(ComboBox comboBox,
      List<PersonUser> personUsers, int indentationLevel, bool useHashcode) {
      var indentation = string.Empty;

      for (var i = 0; i < indentationLevel; i++) {
        indentation += COMBOXINDENTATION;
      }

      var sortedPersonUsers = personUsers.OrderBy(sg => sg.Username).ToList();

      for (var i = 0; i < sortedPersonUsers.Count; i++) {
        var item = new ComboBoxItem();

        item.Content = string.Format("{0}{1}", indentation, sortedPersonUsers[i].Username);

        if (useHashcode) {
          item.DataContext = sortedPersonUsers[i].Hashcode;
        }
        else {
          item.DataContext = sortedPersonUsers[i];
        }

        comboBox.Items.Add(item);

        if (sortedPersonUsers[i].SubUsers.Count > 0) {
          AugmentHierachicalComboBoxByPersonUsers(comboBox, sortedPersonUsers[i].SubUsers, indentationLevel + 1,
            useHashcode);
        }
      }
    }

    /// <summary>
    /// Returns at once when an argument is null or the reminder escalation workflow is off.
    /// Otherwise the work runs on a new thread, and this method returns before any reminder is
    /// changed. Errors inside the thread are logged with the user list and not rethrown.
    /// </summary>
    public static void ReassignReminders(DataCollection dataCollection, List<PersonUser> personUser, DateTime start, DateTime end,
      string wrirteProtectionHash = null) {
      if (dataCollection == null || personUser == null || !dataCollection.IxriNoSettings.ReminderEscalationWorkflow) {
        return;
      }

      new Thread(delegate() {
        // A background thread does not keep the process alive, so work still running at shutdown
        // is dropped.
        Thread.CurrentThread.IsBackground = true;

        var remindersToStore = new List<Reminder>();
        var personUserHashcodes = personUser.Select(pu => pu.Hashcode).ToList();

        try {
          foreach (var reminder in dataCollection.Reminders) {
            // First pass: reminders for any of the given users, dated inside start..end with both
            // ends included, except the one whose hashcode equals wrirteProtectionHash.
            if (reminder.ForPersonUsers[personUserHashcodes].Count > 0 &&
                reminder.Date >= start &&
                reminder.Date <= end &&
                reminder.Hashcode != wrirteProtectionHash) {
              ReassignReminder(dataCollection, personUser, reminder);
              remindersToStore.Add(reminder);
            }
          }

          var totalProcessCount = 0;

          // The filter is run for absence processes before the second pass reads
          // dataCollection.Processes.
          ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, null,
            ProcessType.AbsenceProcess.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null,
            out totalProcessCount);

          // Second pass, not limited to the date range: a reminder still for any given user is
          // handed on according to the local users whose synchronized person has an absence
          // process covering the reminder date. A reminder with no such process is left alone. A
          // reminder can be added to remindersToStore by both passes.
          foreach (var reminder in dataCollection.Reminders.Where(r => r.ForPersonUsers[personUserHashcodes].Count > 0)) {
            var processes = dataCollection.Processes.Where(p =>
              p.ProcessType == ProcessType.AbsenceProcess && p.Person != null &&
              p.FirstWorkingDay != null && p.LastWorkingDay != null &&
              p.FirstWorkingDay.Value <= reminder.Date && p.LastWorkingDay.Value >= reminder.Date).ToList();
            var personUsers = new List<PersonUser>();

            if (processes.Count > 0) {
              foreach (var process in processes) {
                // A local user is linked to the process person when its SynchronizedWith hashcode
                // equals the person's SourceHashcode.
                var localPersonUser = dataCollection.PersonUser.FirstOrDefault(p => p.SynchronizedWith != null &&
                                                                                    p.SynchronizedWith.Hashcode ==
                                                                                    process.Person.SourceHashcode);

                if (localPersonUser != null &&
                    reminder.ForPersonUsers[localPersonUser.Hashcode] != null && !personUsers.Contains(localPersonUser)) {
                  personUsers.Add(localPersonUser);
                }
              }

              ReassignReminder(dataCollection, personUsers, reminder);
              remindersToStore.Add(reminder);
            }
          }

          StoringProcessor.HandleStorable(remindersToStore);
        }
        catch (Exception ex) {
          ex.Log(personUser);
        }
      }).Start();
    }

    /// <summary>
    /// removedUsers are the reminder's users who are not in the given list, that is, those who
    /// stay. For each given user on the reminder, a top-level user is replaced by every top-level
    /// user, and a user who is the reminder's only user goes to their parent. A team whose members
    /// are all in the list goes to each member's parent. Otherwise (no team, or a teammate stays)
    /// the user is only dropped.
    /// </summary>
    private static void ReassignReminder(DataCollection dataCollection, List<PersonUser> personUser, Reminder reminder) {
      var removedUsers = reminder.ForPersonUsers.Where(ru => personUser.Contains(ru) == false).ToList();

      foreach (var user in personUser) {
        if (reminder.ForPersonUsers.Contains(user)) {
          var reminderPersonUsers = new List<PersonUser>();

          if (string.IsNullOrEmpty(user.ParentHashcode)) {
            foreach (var personUserWithoutParent in dataCollection.PersonUser.Where(u => string.IsNullOrEmpty(u.ParentHashcode))) {
              AddPersonUserToReminder(reminder, personUserWithoutParent);
              reminderPersonUsers.Add(user);
            }
          }
          else {
            // Count is read at this point, so users added for earlier entries of the loop already
            // count.
            if (reminder.ForPersonUsers.Count == 1) {
              var parentUser = dataCollection.GetPersonUser(user.ParentHashcode);

              AddPersonUserToReminder(reminder, parentUser);
              reminderPersonUsers.Add(user);
            }
            else {
              if (user.UserTeam != null && !removedUsers.Any(u => u.UserTeam == user.UserTeam)) {
                foreach (var u in personUser.Where(u => u.UserTeam == user.UserTeam).ToList()) {
                  var parentUser = dataCollection.GetPersonUser(u.ParentHashcode);

                  AddPersonUserToReminder(reminder, parentUser);
                  reminderPersonUsers.Add(u);
                }
              }
              else {
                reminderPersonUsers.Add(user);
              }
            }
          }

          // Removal happens after the additions, so a top-level user who was re-added above is
          // removed again.
          reminder.ForPersonUsers.Remove(reminderPersonUsers);
          reminder.HasChanged = true;
        }
      }
    }

    /// <summary>
    /// AddUnique keeps a user from appearing twice on the reminder; the reminder is marked changed
    /// either way.
    /// </summary>
    private static void AddPersonUserToReminder(Reminder reminder, PersonUser personUser) {
      reminder.ForPersonUsers.AddUnique(personUser);
      reminder.HasChanged = true;
    }

    #endregion
  }
}
