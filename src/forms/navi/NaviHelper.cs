/*
 * Lays out three navigation buttons for the current learning-screen state and turns clicks and key
 * presses into calls on the learning plan. The caller sets config (and defBtn for the grading
 * states), then calls Reconfigure, which gives each button an action type, a second type and a
 * tooltip text from Txt. Each buttonN_Click switches on the same config to call the matching
 * INavigation method, mostly after a click sound. A state that gives a button NONE has no case in
 * that button's handler, so the click does nothing. keyPressed maps the user's configured keys
 * onto those handlers and onto grade keys, audio playback and Left/Right moves of the default
 * (Enter) button.
 */
using System.Drawing;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms.navi.interfaces;

namespace DORDANOR.forms.navi {
    public class NaviHelper {
        /// <summary>
        /// Each value selects one button layout in Reconfigure and one set of actions in the three
        /// click handlers, so a new value needs a case in all of them.
        /// </summary>
        public enum CONFIGS { // параметры конфигурации окна навигации
            UNDEFINED_START,
            UNDEFINED_SUBSCRIBE,
            QUESTION_SHOW_ANSWER,
            QUESTION_NEXT,
            QUESTION_EXAM_START,
            QUESTION_RESUME_NEXT,
            QUESTION_RESUME_SHOW,
            QUESTION_RESUME_START,
            ANSWER_GRADES_ALL,
            ANSWER_GRADES_DRILLS,
            ANSWER_EXAM_GRADES,
            ANSWER_VERBOSE,
            VOCABULARY_RESUME_LEARN,
        }
        /// <summary>
        /// Used for two SwitchTo arguments: the action a button shows, and a second type that is
        /// the same type for main buttons, NONE for secondary ones and defBtn for grade buttons.
        /// </summary>
        public enum TYPE { // параметры конфигурации кнопки
            NONE,
            GRADE_GRADE_5,
            GRADE_GRADE_3,
            GRADE_GRADE_0,
            GRADE_PERCENT,
            NEXT,
            LEARN,
            SHOW_ANSWER,
            EXIT,
        }
        private INavigation plan; // план обучения
        private INaviButton btn1; // кнопки навигации
        private INaviButton btn2;
        private INaviButton btn3;
        /// <summary>
        /// Read by Reconfigure, by every click handler and by keyPressed. Changing it without
        /// calling Reconfigure leaves the button faces showing the old state while clicks already
        /// follow the new one.
        /// </summary>
        public CONFIGS config = CONFIGS.UNDEFINED_START; // текущая конфигурация окна навигации
        /// <summary>
        /// Only read in the three ANSWER grade states, where it is passed as the second SwitchTo
        /// argument to every grade button; all other states pass fixed types.
        /// </summary>
        public TYPE defBtn = TYPE.NONE; // конфигурация кнопки, связанной с клавишей Enter
        /// <summary>
        /// The buttons are given left to right; keyPressed maps keyLeft, keyMiddle and keyRight to
        /// button1, button2 and button3 in that order.
        /// </summary>
        public NaviHelper(INavigation plan, INaviButton btn1, INaviButton btn2, INaviButton btn3) {
            this.plan = plan;
            this.btn1 = btn1;
            this.btn2 = btn2;
            this.btn3 = btn3;
        }
        public void Reconfigure() { // изменить состояние кнопок в соответствии с конфигурацией
            switch (config) {
                case CONFIGS.UNDEFINED_START:
                    btn1.SwitchTo(TYPE.EXIT, TYPE.NONE, Txt.get("learn.bubbles.undefined-exit"));
                    btn2.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn3.SwitchTo(TYPE.LEARN, TYPE.LEARN, Txt.get("learn.bubbles.undefined-start"));
                    break;
                case CONFIGS.UNDEFINED_SUBSCRIBE:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn3.SwitchTo(TYPE.NEXT, TYPE.NEXT, Txt.get("learn.bubbles.undefined-subscribe"));
                    break;
                case CONFIGS.QUESTION_SHOW_ANSWER:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.SHOW_ANSWER, TYPE.SHOW_ANSWER, Txt.get("learn.bubbles.question-show-answer"));
                    btn3.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    break;
                case CONFIGS.QUESTION_NEXT:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.NEXT, TYPE.NEXT, Txt.get("learn.bubbles.question-grade-next"));
                    btn3.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    break;
                case CONFIGS.QUESTION_EXAM_START:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.NEXT, TYPE.NEXT, Txt.get("learn.bubbles.question-exam-start"));
                    btn3.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    break;
                // In the three RESUME states the left button carries the interrupted step (next
                // page, show answer, exam start) and the right button resumes learning, matching
                // the cases in button1_Click and button3_Click.
                case CONFIGS.QUESTION_RESUME_NEXT:
                    btn1.SwitchTo(TYPE.NEXT, TYPE.NONE, Txt.get("learn.bubbles.question-grade-next"));
                    btn2.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn3.SwitchTo(TYPE.LEARN, TYPE.LEARN, Txt.get("learn.bubbles.question-resume"));
                    break;
                case CONFIGS.QUESTION_RESUME_SHOW:
                    btn1.SwitchTo(TYPE.SHOW_ANSWER, TYPE.NONE, Txt.get("learn.bubbles.question-show-answer"));
                    btn2.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn3.SwitchTo(TYPE.LEARN, TYPE.LEARN, Txt.get("learn.bubbles.question-resume"));
                    break;
                case CONFIGS.QUESTION_RESUME_START:
                    btn1.SwitchTo(TYPE.NEXT, TYPE.NONE, Txt.get("learn.bubbles.question-exam-start"));
                    btn2.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn3.SwitchTo(TYPE.LEARN, TYPE.LEARN, Txt.get("learn.bubbles.question-grade-next"));
                    break;
                // Grades run 0, 3 and 5 from left to right, the same values the click handlers
                // pass to assessItem; the drill layout drops the middle grade.
                case CONFIGS.ANSWER_GRADES_ALL:
                    btn1.SwitchTo(TYPE.GRADE_GRADE_0, defBtn, Txt.get("learn.bubbles.answer-grade-0"));
                    btn2.SwitchTo(TYPE.GRADE_GRADE_3, defBtn, Txt.get("learn.bubbles.answer-grade-3"));
                    btn3.SwitchTo(TYPE.GRADE_GRADE_5, defBtn, Txt.get("learn.bubbles.answer-grade-5"));
                    break;
                case CONFIGS.ANSWER_GRADES_DRILLS:
                    btn1.SwitchTo(TYPE.GRADE_GRADE_0, defBtn, Txt.get("learn.bubbles.answer-grade-0"));
                    btn2.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn3.SwitchTo(TYPE.GRADE_GRADE_5, defBtn, Txt.get("learn.bubbles.answer-grade-5"));
                    break;
                case CONFIGS.ANSWER_EXAM_GRADES:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.GRADE_PERCENT, defBtn, Txt.get("learn.bubbles.answer-grade-percent"));
                    btn3.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    break;
                case CONFIGS.ANSWER_VERBOSE:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.NEXT, TYPE.NEXT, Txt.get("learn.bubbles.answer-verbose"));
                    btn3.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    break;
                case CONFIGS.VOCABULARY_RESUME_LEARN:
                    btn1.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    btn2.SwitchTo(TYPE.LEARN, TYPE.LEARN, Txt.get("learn.bubbles.question-resume"));
                    btn3.SwitchTo(TYPE.NONE, TYPE.NONE, null);
                    break;
            }
        }
        /// <summary>
        /// Returns true in every state, even when the state has no case, so keyPressed reports any
        /// key bound to this button as handled.
        /// </summary>
        public bool button1_Click() { // нажата первая кнопка навигации
            switch (config) {
                case CONFIGS.UNDEFINED_START:
                    plan.playSoundClick(); // звук щелчка
                    // The main form is closed only when one is registered; Application.Exit then
                    // ends the application's message loops.
                    if (Txt.MainForm != null) Txt.MainForm.Close();
                    Application.Exit();
                    break;
                case CONFIGS.QUESTION_RESUME_SHOW:
                    plan.playSoundClick(); // звук щелчка
                    plan.showAnswer(); // показать ответ
                    break;
                case CONFIGS.QUESTION_RESUME_NEXT:
                    plan.playSoundClick(); // звук щелчка
                    plan.nextPage(); // показать следующий раздел карточки
                    break;
                case CONFIGS.QUESTION_RESUME_START:
                    plan.playSoundClick(); // звук щелчка
                    plan.examStart(); // начать экзамен
                    break;
                case CONFIGS.ANSWER_GRADES_ALL:
                case CONFIGS.ANSWER_GRADES_DRILLS:
                    plan.playSoundClick(); // звук щелчка
                    plan.assessItem(0); // оценить ответ
                    break;
            }
            return true;
        }
        public bool button2_Click() { // нажата вторая кнопка навигации
            switch (config) {
                case CONFIGS.QUESTION_SHOW_ANSWER:
                    plan.playSoundClick(); // звук щелчка
                    plan.showAnswer(); // показать ответ
                    break;
                case CONFIGS.QUESTION_NEXT:
                    plan.playSoundClick(); // звук щелчка
                    plan.assessItem(5); // оценить ответ
                    break;
                case CONFIGS.QUESTION_EXAM_START:
                    plan.playSoundClick(); // звук щелчка
                    plan.examStart();
                    break;
                case CONFIGS.ANSWER_GRADES_ALL:
                    plan.playSoundClick(); // звук щелчка
                    plan.assessItem(3); // оценить ответ
                    break;
                case CONFIGS.ANSWER_EXAM_GRADES:
                    plan.playSoundClick(); // звук щелчка
                    // The grade dialog is centred on the cursor: with the cursor at (500, 300) and
                    // a 200 by 100 dialog the location becomes (400, 250). Its value is read after
                    // ShowDialog returns and passed to the plan as a byte.
                    using(RequestGradeForm dlg = new RequestGradeForm()) {
                        Point pt = Control.MousePosition;
                        dlg.Location = new Point(pt.X - dlg.Width / 2, Control.MousePosition.Y - dlg.Height / 2);
                        dlg.ShowDialog();
                        plan.assessItemPercent((byte)dlg.value);
                    }
                    break;
                case CONFIGS.ANSWER_VERBOSE:
                    plan.playSoundClick(); // звук щелчка
                    plan.verboseContinue(); // продолжить обучение после расширеннной подсказки
                    break;
                case CONFIGS.VOCABULARY_RESUME_LEARN:
                    plan.playSoundClick(); // звук щелчка
                    plan.resumeLearnFromPhrases(); // вернуться к карточке из фразы
                    break;
            }
            return true;
        }
        public bool button3_Click() { // нажата третья кнопка навигации
            switch (config) {
                case CONFIGS.UNDEFINED_START:
                case CONFIGS.UNDEFINED_SUBSCRIBE:
                    plan.playSoundClick(); // звук щелчка
                    plan.startLearn(); // начать обучение
                    break;
                case CONFIGS.QUESTION_RESUME_NEXT:
                case CONFIGS.QUESTION_RESUME_SHOW:
                case CONFIGS.QUESTION_RESUME_START:
                    plan.playSoundClick(); // звук щелчка
                    plan.resumeLearn(); // возобновить обучение
                    break;
                case CONFIGS.ANSWER_GRADES_ALL:
                case CONFIGS.ANSWER_GRADES_DRILLS:
                    plan.playSoundClick(); // звук щелчка
                    plan.assessItem(5); // оценить ответ
                    break;
            }
            return true;
        }
        /// <summary>
        /// Checks run in a fixed order: button keys, then Enter, then grade keys, then audio keys,
        /// play/pause and arrows. A key bound both to a button and to a grade therefore triggers
        /// the button.
        /// </summary>
        public bool keyPressed(Keys key) {
            UserOptionsFile opt = Reg.personal; // настройки пользователя
            // The key code is kept and the modifiers held right now are added back. For example, A
            // pressed with Ctrl held becomes Keys.A | Keys.Control, so a setting stored as Ctrl+A
            // matches, while plain A does not.
            key = (key & Keys.KeyCode) | Control.ModifierKeys; // преобразование обычных клавиш навигации в комбинированные, образованные из нажатых клавиш навигации и модификаторов (Alt, Ctrl, Shift)
            if (key == opt.keyLeft) return button1_Click(); // клавиша действия левой кнопки?
            if (key == opt.keyMiddle) return button2_Click(); // клавиша действия центральной кнопки?
            if (key == opt.keyRight) return button3_Click(); // клавиша действия правой кнопки?
            // Enter goes to the first default button in the order 1, 2, 3. If no button is
            // default, it falls through to the later checks.
            if (key == Keys.Enter) { // нажата клавиша Enter
                if (btn1.isDefault) return button1_Click(); // кнопка 1 по умолчанию?
                if (btn2.isDefault) return button2_Click(); // кнопка 2 по умолчанию?
                if (btn3.isDefault) return button3_Click(); // кнопка 3 по умолчанию?
            }

            // Grade keys work only in the grading states and play no click sound. Drills accept
            // only grades 5 and 0, mirroring their two buttons.
            switch (config) {
                case CONFIGS.ANSWER_GRADES_ALL: // варианты оценки
                    if (key == opt.keyGrade5) { plan.assessItem(5); return true; }
                    if (key == opt.keyGrade4) { plan.assessItem(4); return true; }
                    if (key == opt.keyGrade3) { plan.assessItem(3); return true; }
                    if (key == opt.keyGrade2) { plan.assessItem(2); return true; }
                    if (key == opt.keyGrade1) { plan.assessItem(1); return true; }
                    if (key == opt.keyGrade0) { plan.assessItem(0); return true; }
                    break;
                case CONFIGS.ANSWER_GRADES_DRILLS: // варианты оценки для зубрежки
                    if (key == opt.keyGrade5) { plan.assessItem(5); return true; }
                    if (key == opt.keyGrade0) { plan.assessItem(0); return true; }
                    break;
            }
            // Audio keys do not return, so the same key still reaches the play/pause and arrow
            // checks, and the method returns false for it.
            switch (config) {
                case CONFIGS.QUESTION_SHOW_ANSWER: // конфигурация - показ вопроса
                case CONFIGS.QUESTION_NEXT:
                case CONFIGS.QUESTION_RESUME_NEXT:
                case CONFIGS.QUESTION_RESUME_SHOW:
                case CONFIGS.QUESTION_RESUME_START: // вопрос - прерванный сеанс обучения
                    if (key == opt.keyPlayQuestion) plan.playQuestion(); // запустить звуковую дорожку для вопроса
                    break;
                case CONFIGS.ANSWER_GRADES_ALL: // конфигурация - ответ
                case CONFIGS.ANSWER_GRADES_DRILLS:
                case CONFIGS.ANSWER_EXAM_GRADES:
                case CONFIGS.ANSWER_VERBOSE:
                    if (key == opt.keyPlayQuestion) plan.playQuestion(); // запустить звуковую дорожку для вопроса
                    else if (key == opt.keyPlayAnswer) plan.playAnswer(); // запустить звуковую дорожку для ответа
                    break;
            }

            // Play/pause is not tied to any state. If it shares a key with an audio key, both
            // actions run.
            if (key == opt.keyPlayPause) plan.playPause(); // воспроизведение/пауза звуковой дорожки
            // The comparison uses the key with modifiers added, so Shift+Left does not move the
            // default; a plain arrow returns true even when no button could take the default.
            switch (key) {
                case Keys.Left:
                    DefaultPrev();
                    return true;
                case Keys.Right:
                    DefaultNext();
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Clamps pos so that ctrl fits inside the screen containing pos when transparent
        /// navigation is on, or otherwise inside the parent's client area. pos must therefore use
        /// screen coordinates in the first case and parent client coordinates (origin 0,0) in the
        /// second.
        /// </summary>
        public void SetLocation(Point pos, Control ctrl, Form parent) { // определить положение окна
            Rectangle clientRect = Reg.personal.showTranspNavi ? Screen.FromPoint(pos).Bounds: parent.ClientRectangle;
            if (pos.X < clientRect.Left) pos.X = clientRect.Left;
            // Example: right edge 800 and width 200 with pos.X 700 gives pos.X 600. If ctrl is
            // wider than the area, this line runs after the left check and the left edge ends up
            // outside the area.
            if (pos.X + ctrl.Width > clientRect.Right) pos.X = clientRect.Right - ctrl.Width;
            if (pos.Y < clientRect.Top) pos.Y = clientRect.Top;
            if (pos.Y + ctrl.Height > clientRect.Bottom) pos.Y = clientRect.Bottom - ctrl.Height;
            ctrl.Location = pos;
        }
        /// <summary>
        /// Moves the default marker rightward and wraps around to the first active button, skipping
        /// inactive ones. With btn1 default, btn2 inactive and btn3 active, btn3 becomes default.
        /// If no other button is active, or none is default, nothing changes.
        /// </summary>
        private void DefaultNext() {
            if (btn1.isDefault) {
                if (walkButton(btn2, btn1)) return;
                if (walkButton(btn3, btn1)) return;
            } else
            if (btn2.isDefault) {
                if (walkButton(btn3, btn2)) return;
                if (walkButton(btn1, btn2)) return;
            } else
            if (btn3.isDefault) {
                if (walkButton(btn1, btn3)) return;
                if (walkButton(btn2, btn3)) return;
            }
        }
        /// <summary>
        /// Mirror of DefaultNext going leftward: with btn3 default and btn2 inactive, btn1 becomes
        /// default if it is active.
        /// </summary>
        private void DefaultPrev() {
            if (btn3.isDefault) {
                if (walkButton(btn2, btn3)) return;
                if (walkButton(btn1, btn3)) return;
            } else
            if (btn2.isDefault) {
                if (walkButton(btn1, btn2)) return;
                if (walkButton(btn3, btn2)) return;
            } else
            if (btn1.isDefault) {
                if (walkButton(btn3, btn1)) return;
                if (walkButton(btn2, btn1)) return;
            }
        }
        /// <summary>
        /// Moves the default flag from btnOff to btnOn only when btnOn is active, and returns
        /// whether the move happened, so callers can try the next candidate.
        /// </summary>
        private bool walkButton(INaviButton btnOn, INaviButton btnOff) {
            if (btnOn.isActive) {
                btnOn.isDefault = true;
                btnOff.isDefault = false;
                return true;
            } else
                return false;
        }
    }
}
