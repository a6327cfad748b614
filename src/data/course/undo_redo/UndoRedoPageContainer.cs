/*
 * Represents one undo/redo step that holds two page states, passed in as the first and second
 * state and exposed read-only. Its element type is always PAGE_CONTAINER and its action type
 * always UNDEFINED, because both are fixed in the constructor and have no setters.
 */
using System;
using System.Collections.Generic;

namespace DORDANOR.data.course.undo_redo
{
    [Serializable]
    public class UndoRedoPageContainer : UndoRedoElement
    {
        //Container of one undo/redo step
        private List<UndoRedoPage> list;

        UndoRedoPage firstPageState;

        UndoRedoPage secondPageState;

        //Declare the type of element
        private UNDOREDO_ELEMENT_TYPE elementType;

        //Not infomative for the page container
        private UNDOREDO_ACTION_TYPE actionType;

        #region Constructor - passing the two page states
        /// <summary>
        /// The page states are stored as the references given, including null.
        /// </summary>
        public UndoRedoPageContainer(UndoRedoPage firstState, UndoRedoPage secondState)
        {
            this.elementType = UNDOREDO_ELEMENT_TYPE.PAGE_CONTAINER;
            this.actionType = UNDOREDO_ACTION_TYPE.UNDEFINED;
            this.firstPageState = firstState;
            this.secondPageState = secondState;
            this.list = new List<UndoRedoPage>();
        }
        #endregion

        #region Getter of the FirstPageState
        public UndoRedoPage FirstPageState
        {
            get { return this.firstPageState; }
        }
        #endregion

        #region Getter of the SecondPageState
        public UndoRedoPage SecontPageState
        {
            get { return this.secondPageState; }
        }

        #endregion

        #region Getter of the element's type
        /// <summary>
        /// Overrides the base element type with the value fixed at construction, so callers can
        /// tell a page container from other undo/redo elements.
        /// </summary>
        public override UNDOREDO_ELEMENT_TYPE ElementType
        {
            get { return this.elementType; }
        }
        #endregion

        #region Getter of the action type
        public override UNDOREDO_ACTION_TYPE ActionType
        {
            get { return actionType; }
        }
        #endregion

    }
}
