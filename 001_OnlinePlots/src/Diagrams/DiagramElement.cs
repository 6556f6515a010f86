/*
 * A tree of diagram nodes that are WPF dependency objects and also raise INotifyPropertyChanged.
 * Each node holds its own UI shapes and its child nodes. BindToDiagramElement attaches a node
 * under a parent, Unbind detaches it, and GetAllShapes and ClearAllShapes walk the whole subtree.
 * Dependency-property change callbacks pass changes on to PropertyChanged, so listeners that don't
 * use bindings also see them.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace OnlinePlots.Diagrams {
    public class DiagramElement : DependencyObject, INotifyPropertyChanged {

        [Description("Visibility flag of the diagram element")]
        public bool Visible {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Defaults to true. No change callback is registered, so setting it raises no
        /// PropertyChanged.
        /// </summary>
        public readonly static DependencyProperty VisibleProperty =
            DependencyProperty.Register(
                "Visible",
                typeof(bool),
                typeof(DiagramElement),
                new PropertyMetadata(true)
            );

        [Description("Z-order value of the diagram element")]
        public int ZOrder {
            get { return (int)GetValue(ZOrderProperty); }
            set { SetValue(ZOrderProperty, value); }
        }

        /// <summary>
        /// Defaults to 1. GridElement and PlotLineElement hide this with their own ZOrder property,
        /// so reading ZOrder through a DiagramElement reference returns this base value.
        /// </summary>
        public static DependencyProperty ZOrderProperty =
            DependencyProperty.Register(
                "ZOrder",
                typeof(int),
                typeof(DiagramElement),
                new PropertyMetadata(1, OnZOrderPropertyChanged)
            );

        /// <summary>
        /// Passes the dependency-property change on to PropertyChanged under the name ZOrder.
        /// </summary>
        protected static void OnZOrderPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e) {

            DiagramElement element = d as DiagramElement;
            element.NotifyPropertyChanged("ZOrder");
        }

        protected DiagramElement parent;
        public DiagramControl Diagram
        {
            get { return diagram; }
        }

        public DiagramElement Parent
        {
            get { return parent; }
        }

        protected DiagramControl diagram;

        protected List<DiagramElement> children = new List<DiagramElement>();

        protected List<UIElement> shapes = new List<UIElement>();

        protected DiagramElement() {

        }        

        /// <summary>
        /// Used for a node that gets its diagram directly. Other nodes get it from their parent in
        /// BindToDiagramElement.
        /// </summary>
        internal DiagramElement(DiagramControl diagram)
            : this() {

            this.diagram = diagram;
        }

        public List<DiagramElement> Children
        {
            get { return children; }
        }
        
        public List<UIElement> Shapes
        {
            get { return shapes; }
        }

        /// <summary>
        /// The diagram reference is copied once, at this call. The Contains check keeps a repeated
        /// bind from adding the same child twice.
        /// </summary>
        internal void BindToDiagramElement(DiagramElement diagramElement) {

            parent = diagramElement;
            diagram = diagramElement.diagram;
            if (!diagramElement.children.Contains(this))
                diagramElement.children.Add(this);
        }

        /// <summary>
        /// Removes this node from its parent's children and clears both references. With no parent,
        /// only the diagram is cleared.
        /// </summary>
        internal void Unbind() {
            if (parent != null) {
                parent.children.Remove(this);
                parent = null;
            }
            diagram = null;
        }

        /// <summary>
        /// Pre-order flattening: own shapes come first, then each child's subtree in children
        /// order. For example, two own shapes and a child with three give five, with the two first.
        /// </summary>
        internal List<UIElement> GetAllShapes() {
            List<UIElement> tmp = new List<UIElement>();
            tmp.AddRange(shapes);
            foreach (DiagramElement element in children)
                tmp.AddRange(element.GetAllShapes());
            return tmp;
        }

        internal virtual void ClearAllShapes() {
            shapes.Clear();
            foreach (DiagramElement tmp in children)
                tmp.ClearAllShapes();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
