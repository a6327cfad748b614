/*
 * Maps a component tag string to a concrete component type in four independent switches. The two
 * create overloads build a component, one from an XmlNode whose Name is the tag and one with
 * default constructors, and both return null for unlisted tags. insert makes a fresh component and
 * passes it with its form type to ComponentFactoryGeneric.insertComponent. edit chooses the same
 * pairing from an existing component's tag and calls ComponentFactoryGeneric.showComponentForm
 * with its element id. A new tag works only in the switches that list it.
 */
using System;
using System.Xml;
using DORDANOR.forms;
using DORDANOR.visualize.components.table;

namespace DORDANOR.visualize.components.framework
{
    /// <summary>
    /// Фабрика компонентов. Создает компоненты по строковому тэгу видa "checkbox", "table" etc.
    /// </summary>
    public static class ComponentFactory
    {
        /// <summary>
        /// Создает компонент вызвав конструтор с параметром XmlNode
        /// </summary>
        /// <param name="node">XmlNode тэг которого обоначает компонент</param>
        /// <returns></returns>
        public static AnyComponent create(XmlNode node)
        {
            // String switches compare ordinally and case-sensitively, so a node named "Table"
            // yields null. Each constructor receives the whole node, not just its name.
            switch (node.Name)
                {
                case "sfx":			return new SfxComponent(node);
                case "gfx":			return new GfxComponent(node);
                case "video":      return new VideoComponent(node);
                case "spellpad":	return new SpellpadComponent(node);
                case "checkbox":	return new CheckboxComponent(node);
                case "droplist":	return new DroplistComponent(node);
                case "radio":		return new RadioComponent(node);
                case "ordering-list":return new OrderingComponent(node);
                case "select-phrases":return new SelectPhrasesComponent(node);
                case "drag-drop":	return new DragAndDropComponent(node);
                case "m-drop":      return new MultiDragDropComponent(node);

                case "true-false":	return new TrueFalseComponent(node);
                case "crossword":	return new CrosswordComponent(node);
                case "preview":     return new PreviewComponent(node);
                case "text":        return new TranslationComponent(node);
                case "editbox":     return new OpenTestComponent(node);
                // td and th map to two different cell types here, and the string overload below
                // keeps the same split.
                case "td":			return new TableCellComponent(node);
                case "th":			return new TableCellHComponent(node);
                case "table":		return new TableComponent(node);
                case "attachment":  return new AttachmentComponent(node);
                case "tex":         return new TexComponent(node);
                // An unknown tag gives null, not an exception, so every caller has to check the
                // result before using it.
                default:			return null;
                }
        }

        /// <summary>
        /// Создает компонент со стандартными параметрами конструктора.
        /// для того, чтобы вставить новый компонент
        /// </summary>
        /// <param name="compTag"></param>
        /// <returns></returns>
        public static AnyComponent create(String compTag)
        {
            // Lists the same 21 tags as the XmlNode overload but uses parameterless constructors.
            // Any tag added to one switch has to be added to the other as well, or the two
            // overloads disagree.
            switch (compTag)
            {
                case "sfx":			return new SfxComponent();
                case "gfx":			return new GfxComponent();
                case "video":       return new VideoComponent();
                case "spellpad":	return new SpellpadComponent();
                case "checkbox":	return new CheckboxComponent();
                case "droplist":	return new DroplistComponent();
                case "radio":		return new RadioComponent();
                case "ordering-list":return new OrderingComponent();
                case "select-phrases":return new SelectPhrasesComponent();
                case "drag-drop":	return new DragAndDropComponent();
                case "m-drop":      return new MultiDragDropComponent();
                case "true-false":	return new TrueFalseComponent();
                case "crossword":	return new CrosswordComponent();
                case "preview":     return new PreviewComponent();
                case "text":        return new TranslationComponent();
                case "editbox":     return new OpenTestComponent();
            
                case "td":			return new TableCellComponent();
                case "th":			return new TableCellHComponent();
                case "table":		return new TableComponent();
                case "attachment":  return new AttachmentComponent();
                case "tex":         return new TexComponent();
            
            
            }
            // Reached for any tag not listed, including a null string, which matches no case in a
            // C# string switch.
            return null;
        }
       
        /// <summary>
        /// При вставке или редактировании компонента, при нажатии на кнопку формы, создаватся
        /// 1. Компонент, указанный в вызове
        /// 2. XmlForm или другая форма компонента, указанная в перегрузке метода normalizator или перегрузке метода createForm
        /// 3. Эти объекты передаются в ComponentFormGeneric, который контролирует теперь обработку форм.
        /// 
        /// Если компонент редактируется, загружаes старый (тоже создаваемый через фабрику) и задается в конструкторе формы,
        /// Иначе нет.
        /// Так же в конструкторе компонента задается html код, который будет вставлен,
        /// тэг и признак того, является ли компонент контейнером.
        /// При вызове insertComponent или showComponentForm происходит соответственно вставка и редактирование.
        /// </summary>
        /// <param name="compTag"></param>
        /// <param name="vis"></param>
        public static void insert(String compTag, Visualizer vis)
        {
            // Only 11 tags are handled: sfx, gfx, spellpad, radio, checkbox, droplist, true-false,
            // preview, text, td and table. Any other tag, including th, video, crossword and tex,
            // falls through and nothing is inserted, with no error or return value.
            switch (compTag)
            {
                case "sfx":
                    SfxComponent sfx = new SfxComponent();
                    // The component type and its form type are passed as generic arguments,
                    // together with the new, unedited instance and the Visualizer; the same pairs
                    // reappear in edit.
                    ComponentFactoryGeneric.insertComponent<SfxComponent, DORDANOR.forms.components.SfxForm>(sfx, vis);
                    break;
                case "gfx":
                    GfxComponent gfx = new GfxComponent();
                    ComponentFactoryGeneric.insertComponent<GfxComponent, DORDANOR.forms.components.GfxForm>(gfx, vis);
                    break;

                case "spellpad":
                    SpellpadComponent spellpad = new SpellpadComponent();
                    // Spellpad is the only case that passes a third argument, true, to
                    // insertComponent.
                    ComponentFactoryGeneric.insertComponent<SpellpadComponent, DORDANOR.forms.components.SpellpadForm>(spellpad, vis,true);
                    break;

                case "radio":
                    RadioComponent radio = new RadioComponent();
                    ComponentFactoryGeneric.insertComponent<RadioComponent, DORDANOR.forms.components.RadioForm>(radio, vis);
                    break;
                case "checkbox":
                    CheckboxComponent checkbox = new CheckboxComponent();
                    ComponentFactoryGeneric.insertComponent<CheckboxComponent, DORDANOR.forms.components.CheckboxForm>(checkbox, vis);
                    break;
                case "droplist":
                    DroplistComponent droplist = new DroplistComponent();
                    ComponentFactoryGeneric.insertComponent<DroplistComponent, DORDANOR.forms.components.DroplistForm>(droplist, vis);
                    break;
                case "true-false":
                    TrueFalseComponent tf = new TrueFalseComponent();
                    ComponentFactoryGeneric.insertComponent<TrueFalseComponent, DORDANOR.forms.components.TrueFalseForm>(tf, vis);
                    break;
                case "preview":
                    PreviewComponent prewiew = new PreviewComponent();
                    ComponentFactoryGeneric.insertComponent<PreviewComponent, DORDANOR.forms.components.PreviewForm>(prewiew, vis);
                    break;
                case "text":
                    TranslationComponent trans = new TranslationComponent();
                    ComponentFactoryGeneric.insertComponent<TranslationComponent, DORDANOR.forms.components.TranslationForm>(trans, vis);
                    break;
            
                case "td":
                    TableCellComponent td = new TableCellComponent();
                    ComponentFactoryGeneric.insertComponent<TableCellComponent, DORDANOR.forms.components.table.TableCellForm >(td, vis);
                    break;
                case "table":
                    // The table is the only inserted component built with a constructor argument,
                    // true, instead of the parameterless constructor used by create(String).
                    TableComponent tableContainer = new TableComponent(true);
                    ComponentFactoryGeneric.insertComponent<TableComponent, DORDANOR.forms.components.table.TableForm>(tableContainer, vis);
                    break;
            }
        }

        /// <summary>
        /// При редактировании компонента(фигурирующего в вызове) создает форму для данного компонента.
        /// Затем вызывает метод в компоненте, в которой реализовано обновление html и выполняется подмена html в Визуализаторе
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="vis"></param>
        public static void edit( AnyComponent comp, Visualizer vis)
        {
            // Dispatches on the component's tag field and passes on only its elementId and the
            // Visualizer, so the generic method works from the id, not from comp. Twelve tags are
            // handled, the 11 from insert plus th; any other tag is ignored.
            switch (comp.tag)
            {
                case "sfx":
                    ComponentFactoryGeneric.showComponentForm<SfxComponent, DORDANOR.forms.components.SfxForm>(comp.elementId, vis);
                    break;
                case "gfx":
                    ComponentFactoryGeneric.showComponentForm<GfxComponent, DORDANOR.forms.components.GfxForm>(comp.elementId, vis);
                    break;

                case "spellpad":
                    ComponentFactoryGeneric.showComponentForm<SpellpadComponent, DORDANOR.forms.components.SpellpadForm>(comp.elementId, vis);
                    break;
                case "checkbox":
                    ComponentFactoryGeneric.showComponentForm<CheckboxComponent, DORDANOR.forms.components.CheckboxForm>(comp.elementId, vis);
                    break;
                case "radio":
                    ComponentFactoryGeneric.showComponentForm<RadioComponent, DORDANOR.forms.components.RadioForm>(comp.elementId, vis);
                    break;
                case "droplist":
                    ComponentFactoryGeneric.showComponentForm<DroplistComponent, DORDANOR.forms.components.DroplistForm>(comp.elementId, vis);
                    break;
                case "true-false":
                    ComponentFactoryGeneric.showComponentForm<TrueFalseComponent, DORDANOR.forms.components.TrueFalseForm>(comp.elementId, vis);
                    break;
                case "preview":
                    ComponentFactoryGeneric.showComponentForm<PreviewComponent, DORDANOR.forms.components.PreviewForm >(comp.elementId, vis);
                    break;
                case "text":
                    ComponentFactoryGeneric.showComponentForm<TranslationComponent, DORDANOR.forms.components.TranslationForm>(comp.elementId, vis);
                    break;
                
                case "td":
                    ComponentFactoryGeneric.showComponentForm<TableCellComponent, DORDANOR.forms.components.table.TableCellForm>(comp.elementId, vis);
                    break;
                // th is edited with the TableCellComponent type and TableCellForm, the same pair
                // as td, while both create overloads build TableCellHComponent for th.
                case "th":
                    ComponentFactoryGeneric.showComponentForm<TableCellComponent, DORDANOR.forms.components.table.TableCellForm>(comp.elementId, vis);
                    break;
                case "table":
                    ComponentFactoryGeneric.showComponentForm<TableComponent, DORDANOR.forms.components.table.TableForm>(comp.elementId, vis);
                    break;
            }

        }
    }
}
