using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Window contract for choosing article instances and assigning them to process positions.
    /// </summary>
    public interface IInstanceChooseHandler
    {
        bool Saved { get; }

        System.Windows.Window Owner { get; set; }

        bool? ShowDialog();
        /// <summary>
        /// Sets the owner and the data collection, which the later AugmentForm and position calls
        /// work against.
        /// </summary>
        void Initialize(System.Windows.Window owner, DataCollection dataCollection);
        void AugmentForm(Process currentProcess);
        void AugmentForm(Process currentProcess, List<ArticleType> articleTypes);
        /// <summary>
        /// Selects a position by its hashcode string.
        /// </summary>
        void PreselectPosition(string positionHashcode);
        void RemoveFromPositionRecursive(Position selectedPosition, ArticleInstance article);
        /// <summary>
        /// Returns whether the article was added; the owner window is passed in so dialogs can be
        /// shown.
        /// </summary>
        bool AddArticleToPositionRecursive(Window owner, Position selectedPosition, ArticleInstance article);

        /// <summary>
        /// Returns true when another holder has the process locked (the form turns read-only);
        /// otherwise it takes the lock, which ReleaseWindow undoes.
        /// </summary>
        bool LockWindow();
        void ReleaseWindow();

        bool Save();

    }
}
