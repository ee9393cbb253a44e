/*
 * Sets up the agent ribbon. The constructor collects the item buttons and the Reset button into
 * one list once the XAML has created them. TranslateControls later fills each button label, each
 * tooltip, the search box tooltip and the two group headings with text looked up by translation
 * code through the supplied data collection.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Ribbon.Resources;
using CyraRex.Buttons;
using System.Collections.Generic;
using System.Windows.Controls;
namespace CyraRex.Ribbon {
   /// <summary>
   /// Interaction logic for AgentRibbon.xaml
   /// </summary>
   public partial class AgentRibbon {
      /// <summary>
      /// Holds New, Edit, Delete, Copy and Reset in that order; the Search button is not added.
      /// </summary>
      private List<IButton> _unlockButtonList;
      public AgentRibbon() {
         // Must run first, because the named button fields are only assigned when the XAML loads,
         // so adding them earlier would put nulls into the list.
         InitializeComponent();
         _unlockButtonList = new List<IButton>();
         _unlockButtonList.Add(NewButton);
         _unlockButtonList.Add(EditButton);
         _unlockButtonList.Add(DeleteButton);
         _unlockButtonList.Add(CopyButton);
         _unlockButtonList.Add(ResetButton);
      }
      #region --- Translate Controls ----
      public void TranslateControls(DataCollection dataCollection) {
         // Runs before the translator is obtained and before any code is looked up, so whatever
         // culture it sets up is in place for every lookup below.
         CultureControls.InitializeCulture(dataCollection);
         ControlTranslator translator = ControlTranslator.Instance(dataCollection);
         // Labels use shared codes such as RibbonLargeNew or RibbonMediumEdit, which the other
         // ribbons reuse, while each tooltip code names the agent.
         NewButton.Text = translator.TranslateCode("RibbonLargeNew");
         translator.TranslateToolTipOfButton(NewButton, "ToolTipAgentNewButton");
         EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
         translator.TranslateToolTipOfButton(EditButton, "ToolTipAgentEditButton");
         CopyButton.Text = translator.TranslateCode("RibbonMediumCopy");
         translator.TranslateToolTipOfButton(CopyButton, "ToolTipAgentCopyButton");
         DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
         translator.TranslateToolTipOfButton(DeleteButton, "ToolTipAgentDeleteButton");
         ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
         translator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");
         SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
         translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");
         // The search control translates itself first; its tooltip is written afterwards, so this
         // agent-specific text is the last value set there.
         TextBoxSearchUserControl.TranslateControls(dataCollection, null);
         TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipAgentFilterTextBox");
         translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleAgent");
         translator.TranslateTextBlock(HandleFilterTextBlock, "RibbonHandleFilter");
      }
      #endregion
   }
}
