/*
 * Tests of the user forms that fill named controls, click buttons and check the message boxes
 * shown and what each form returns. Type and Click drive any form by control name, searching child
 * containers too. Click records each message box's text and closes it from a timer, so a modal box
 * cannot block the test. xUnit builds a new instance for every test, so the constructor prepares
 * Txt before each one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.learn;
using DORDANOR.forms.user;
using Xunit;

namespace DORDANOR.Tests
{
    public class UserFormsTests
    {
        public UserFormsTests()
        {
            // The asserts compare against Txt.get, so they hold for whichever texts this language
            // loads.
            Txt.init(Language.English);
        }

        internal static void Type(Form form, string control, string text)
        {
            form.Controls.Find(control, true)[0].Text = text;
        }

        /// <summary>
        /// Clicks the button and returns the texts of the message boxes that the click showed,
        /// each answered as soon as it is open.
        /// </summary>
        internal static List<string> Click(Form form, string button)
        {
            List<string> shown = new List<string>();
            // PerformClick runs the handler synchronously, and a modal box opened there pumps
            // messages, so this timer still ticks while the click has not returned; disposing it
            // afterwards stops ticks leaking into later tests.
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Only one box is handled per tick; a second box opened by the same click is
                    // caught by a following tick.
                    foreach (Form open in Application.OpenForms)
                        if (open.GetType().Name == "MessageBoxForm")
                        {
                            shown.Add(LearnManagerTests.MessageText(open));
                            open.Close();
                            return;
                        }
                };
                timer.Start();
                ((Button)form.Controls.Find(button, true)[0]).PerformClick();
            }
            return shown;
        }

        [Fact]
        public void ANewUserNeedsALongEnoughLoginThatNobodyHas()
        {
            List<User> users = new List<User>() { new User() { login = "anna" } };
            using (UserCreateForm form = new UserCreateForm(users))
            {
                form.Show();
                Type(form, "FullName", "Bob Smith");
                Type(form, "Password1", "secret");
                Type(form, "Password2", "secret");

                // "bo" is rejected as too short, while "bob" below passes, so the minimum lies at
                // three characters.
                Type(form, "Login", "bo");
                Assert.Contains(Txt.get("user.error.login-short"), Click(form, "bOK"));
                // "Anna" differs from the existing "anna" only in case and is still refused, so
                // the check ignores case.
                Type(form, "Login", "Anna");
                Assert.Contains(Txt.get("user.error.login-exists"), Click(form, "bOK"));
                Assert.Null(form.result);

                Type(form, "Login", "bob");
                // A valid form shows no box at all and closes with OK.
                Assert.Empty(Click(form, "bOK"));
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("bob", form.result.login);
                Assert.Equal("Bob Smith", form.result.fullName);
                // Kept salted: not the bare MD5, and another user with the same password gets another hash.
                Assert.True(Txt.checkPassword(form.result.password, "secret"));
                Assert.NotEqual(Txt.md5("secret"), form.result.password);
                Assert.NotEqual(Txt.passwordHash("secret"), form.result.password);
            }
        }

        [Fact]
        public void ThePasswordChangesOnlyWithTheOldPasswordAndTwoEqualNewOnes()
        {
            // The stored password given here is the bare MD5, so the old-password check must
            // accept that form.
            using (UserPasswordForm form = new UserPasswordForm(Txt.md5("old")))
            {
                form.Show();
                Type(form, "OldPassword", "wrong");
                Type(form, "Password1", "new");
                Type(form, "Password2", "new");
                Assert.Contains(Txt.get("user.error.old-password-wrong"), Click(form, "bOK"));

                Type(form, "OldPassword", "old");
                Type(form, "Password2", "other");
                Assert.Contains(Txt.get("user.error.password-diffrent"), Click(form, "bOK"));
                Assert.Null(form.result);

                Type(form, "Password2", "new");
                Assert.Empty(Click(form, "bOK"));
                Assert.True(Txt.checkPassword(form.result, "new"));
                Assert.False(Txt.checkPassword(form.result, "old"));
                // The new value is the checkable hash, not the bare MD5 the form started with.
                Assert.NotEqual(Txt.md5("new"), form.result);
            }
        }

        [Fact]
        public void UserDetailsKeepTheEditedNameOrAskForThePasswordOrTheRemoval()
        {
            User user = new User() { login = "anna", fullName = "Anna" };
            using (UserDetailsForm form = new UserDetailsForm(user))
            {
                form.Show();
                Assert.Equal("anna", form.Controls.Find("Login", true)[0].Text);
                Type(form, "FullName", "Anna Nowak");
                // bPassword and bRemove only set the dialog result; the edited name is not yet
                // written to the user.
                Click(form, "bPassword");
                Assert.Equal(DialogResult.Yes, form.DialogResult);
                Assert.Equal("Anna", user.fullName);
                Click(form, "bRemove");
                Assert.Equal(DialogResult.Abort, form.DialogResult);
                // Only OK copies the FullName text back into the user object.
                Click(form, "bOK");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Anna Nowak", user.fullName);
            }
        }
    }
}
