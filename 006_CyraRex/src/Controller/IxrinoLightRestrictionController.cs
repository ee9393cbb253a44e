/*
 * Enforces a fixed ceiling on article instances. One helper counts the instances of an
 * ArticleSummary that are not yet stored; the other checks whether adding a given count keeps the
 * collection under the ceiling and can show a validation popup when it does not.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Text;
using System.Windows;

namespace CyraRex.Controller
{
    public class IxrinoLightRestrictionController
    {
        public const int MAX_ARTICLES = 1000;

        // Number of currently not stored article instances in ArticleSummary
        public static int GetAmountArticlesToCreate(ArticleSummary summary)
        {
            var count = 0;
            for (var i = 0; i < summary.ArticleInstances.Count; i++)
            {
                if (!summary.ArticleInstances[i].IsStored)
                    count++;
            }

            return count;
        }

        public static bool MaxArticlesReached(Window owner, DataCollection dataCollection, int articlesToAdd, bool showErrorMessage = true)
        {
            var retVal = true;

            StringBuilder errorMessage = new StringBuilder();

            // Returns true when the addition fits and false once the limit is reached: with 990
            // instances, adding 9 gives 999 and passes, while adding 10 gives 1000 and is refused.
            if (dataCollection.ArticleInstances.Count + articlesToAdd >= MAX_ARTICLES)
            {
                errorMessage.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageMaxArticlesReached"));
                retVal = false;
            }

            // The popup appears only for a refusal with showErrorMessage set.
            if (!retVal & showErrorMessage)
                PopupControls.ShowValidationErrorPopup(owner, dataCollection, errorMessage.ToString(), false, 0, 0);

            return retVal;
        }
    }
}
