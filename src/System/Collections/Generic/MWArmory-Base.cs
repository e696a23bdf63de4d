/*
 * Tree node types. A SimpleTreeNode holds an untyped value, a parent link and a child list. Adding
 * through that list sets the child's Parent to the list's owner, so Root and Depth can climb the
 * links and the pre-order walk can descend them.
 */
using System.Collections.Generic;

namespace System.Collections.Generic
{
  public enum TreeTraversalType { DepthFirst }

  public enum TreeTraversalDirection { TopDown }

  public class ComplexTreeNode<T> where T : ComplexTreeNode<T>
  {
    // ======================
    // PROPERTIES
    public T Parent;
  }

  public class SimpleTreeNodeList : List<SimpleTreeNode>
  {
    // ======================
    // CONSTRUCTORS
    public SimpleTreeNodeList(SimpleTreeNode Parent) { this.Parent = Parent; }

    // ======================
    // PROPERTIES
    public SimpleTreeNode Parent;

    // ======================
    // METHODS
    public new SimpleTreeNode Add(SimpleTreeNode Node) {
      // This hides List.Add instead of overriding it, so an Add made through a
      // List<SimpleTreeNode> reference skips it and leaves the child's Parent unset.
      base.Add(Node); Node.Parent = Parent; return Node;
    }
    // ======================
    // OVERRIDES
    public override string ToString() { return "Count=" + Count; }
  }

  public class SimpleTreeNode
  {
    // ======================
    // CONSTRUCTORS
    public SimpleTreeNode() { Children = new SimpleTreeNodeList(this); }
    public SimpleTreeNode(object Value) : this() { this.Value = Value; }

    // ======================
    // PROPERTIES
    public object Value;
    public SimpleTreeNode Parent;
    public SimpleTreeNodeList Children { get; private set; }

    public SimpleTreeNode Root {
      get { SimpleTreeNode node = this; while (node.Parent != null) node = node.Parent; return node; }
    }

    // the root is at depth 0
    public int Depth {
      // Counts the links up to the root; for example, a direct child of the root has depth 1.
      get { int depth = 0; for (SimpleTreeNode node = Parent; node != null; node = node.Parent) depth++; return depth; }
    }

    // ======================
    // METHODS
    // DepthFirst TopDown: this node, then each child's subtree in order (pre-order).
    // Lazy: a child added to the node just returned is visited too.
    public IEnumerable<SimpleTreeNode> GetEnumerable(TreeTraversalType TraversalType, TreeTraversalDirection TraversalDirection) {
      Stack<SimpleTreeNode> stack = new Stack<SimpleTreeNode>();
      stack.Push(this);
      while (stack.Count > 0) {
        SimpleTreeNode node = stack.Pop();
        yield return node;
        // Children are pushed last to first so the first child pops first; with children A then B,
        // B is pushed first and A's whole subtree is walked before B.
        for (int i = node.Children.Count - 1; i >= 0; i--) stack.Push(node.Children[i]);
      }
    }
  }
}
