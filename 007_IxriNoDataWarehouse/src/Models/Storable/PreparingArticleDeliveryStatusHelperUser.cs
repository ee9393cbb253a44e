/*
 * Links one PersonUser to a session through the session's hashcode and records whether that user
 * has finished their work; Display turns these two values into a short status label.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "preparingarticledeliverystatushelperusers")]
    public class PreparingArticleDeliveryStatusHelperUser : StorableBase
    {
        string _preparingArticleDeliveryStatusHelperSessionHashcode;

        [StorableProperty]
        public string PreparingArticleDeliveryStatusHelperSessionHashcode
        {
            get
            {
                return _preparingArticleDeliveryStatusHelperSessionHashcode;
            }

            set
            {
                SetPropertyField(ref _preparingArticleDeliveryStatusHelperSessionHashcode, value, "PreparingArticleDeliveryStatusHelperSessionHashcode");
            }
        }

        PersonUser _personUser;

        [StorableProperty]
        public PersonUser PersonUser
        {
            get
            {
                return _personUser;
            }

            set
            {
                SetPropertyField(ref _personUser, value, "PersonUser");
            }
        }

        bool _hasFinishedWork;

        [StorableProperty]
        public bool HasFinishedWork
        {
            get
            {
                return _hasFinishedWork;
            }

            set
            {
                SetPropertyField(ref _hasFinishedWork, value, "HasFinishedWork");
            }
        }

        public string Display
        {
            get
            {
                // Display is empty when no PersonUser is set. Otherwise the username gets a
                // prefix: when HasFinishedWork is true the prefix is a space, a check mark, a
                // space, a thin space (U+2009) and a hyphen, giving " ✓  - user1" for username
                // user1; when it is false the prefix is a stopwatch glyph, giving "⏱ - user1".
                string display = "";

                if(PersonUser != null)
                {
                    // Username is read without a null check, and concatenation treats null as
                    // empty, so a user with no username gets a label that holds only the prefix.
                    display = PersonUser.Username;

                    if(HasFinishedWork)
                    {
                        display = " ✓ " + "\u2009- " + display;
                    }
                    else
                    {
                        display = "⏱" + " - " + display;
                    }
                }

                return display;
            }
        }

        public PreparingArticleDeliveryStatusHelperUser()
        {
        }
    }
}
