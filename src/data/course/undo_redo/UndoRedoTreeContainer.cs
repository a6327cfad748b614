using DORDANOR.data.course.items;
using System;
using System.Collections.Generic;

namespace DORDANOR.data.course.undo_redo
{
    /// <summary>
    /// Dziedziczy po UndoRedoElement. Zadaniem klasy jest utrzymywanie
    /// kompletu stanow koniecznych do zachowania spojnosci danych w trybie undo/redo. Wyrozniamy dwa stany:
    /// firstTreeState i secondTreeState opisujace stan struktury drzewa strony przed i po zaszlej w niej zmianie w wyniku
    /// zaszlej manipulacji konkretnej strony. Opcjonalnie klasa przechowuje informacje o dodanej stronie.
    /// </summary>
    [Serializable]
    public class UndoRedoTreeContainer : UndoRedoElement
    {
        /// <summary>
        /// This list is created in both constructors but nothing in this class reads or fills it.
        /// </summary>
        private List<UndoRedoTree> list;
        private UndoRedoTree firstTreeState;
        private UndoRedoTree secondTreeState;
        private UndoRedoPage addedPage;

        private UNDOREDO_ELEMENT_TYPE elementType;
        private UNDOREDO_ACTION_TYPE actionType;

        /// <summary>
        /// Tree states before and after the change, with no added page; the action type stays
        /// UNDEFINED.
        /// </summary>
        public UndoRedoTreeContainer(UndoRedoTree firstState, UndoRedoTree secondState)
        {
            this.elementType = UNDOREDO_ELEMENT_TYPE.TREE_CONTAINER;
            this.actionType = UNDOREDO_ACTION_TYPE.UNDEFINED;
            this.addedPage = null;

            this.firstTreeState = firstState;
            this.secondTreeState = secondState;
            this.list = new List<UndoRedoTree>();
        }

        /// <summary>
        /// Also records the inserted page as an UndoRedoPage with action INSERT, because ItemNode
        /// itself is not serializable.
        /// </summary>
        public UndoRedoTreeContainer(UndoRedoTree firstState, UndoRedoTree secondState, ItemNode addedPage)
        {
            this.elementType = UNDOREDO_ELEMENT_TYPE.TREE_CONTAINER;
            this.actionType = UNDOREDO_ACTION_TYPE.UNDEFINED;
            this.addedPage = new UndoRedoPage(addedPage, UNDOREDO_ACTION_TYPE.INSERT);

            this.firstTreeState = firstState;
            this.secondTreeState = secondState;
            this.list = new List<UndoRedoTree>();
        }

        public UndoRedoTree FirstTreeState
        {
            get { return this.firstTreeState; }
        }

        /// <summary>
        /// The property name is spelled SecontTreeState; callers must use it as written.
        /// </summary>
        public UndoRedoTree SecontTreeState
        {
            get { return this.secondTreeState; }
        }

        public UndoRedoPage AddedPage
        {
            get { return this.addedPage; }
        }

        public override UNDOREDO_ELEMENT_TYPE ElementType
        {
            get { return this.elementType; }
        }

        public override UNDOREDO_ACTION_TYPE ActionType
        {
            get { return this.actionType; }
        }

    }
}
