/*
 * Provides generic tree types: a child list that assigns parents as nodes are added, plus empty
 * tree and subtree subclasses.
 */
using System.Collections.Generic;

namespace System.Collections.Generic
{
  public class ComplexTreeNodeList<T> : List<ComplexTreeNode<T>> where T : ComplexTreeNode<T>
  {
    // ======================
    // CONSTRUCTORS
    public ComplexTreeNodeList(ComplexTreeNode<T> Parent) { this.Parent = (T)Parent; }

    // ======================
    // PROPERTIES
    public T Parent;

    // ======================
    // METHODS
    public T Add(T Node) { 
      // Appends through the base List.Add, then sets the node's Parent to this list's owner. The
      // constructor's cast to T throws if the owner is not a T.
      Add((ComplexTreeNode<T>)Node); Node.Parent = Parent; return Node; 
    }
    // ======================
    // OVERRIDES
    public override string ToString() { return "Count=" + Count; }
  }

  public class ComplexTree<T> : ComplexTreeNode<T> where T : ComplexTreeNode<T> { }

  public class ComplexSubtree<T> : ComplexTreeNode<T> where T : ComplexTreeNode<T> { }
}

namespace System.Collections.Generic
{

  public class SimpleTree<T> : SimpleTreeNode { }

  public class SimpleSubtree<T> : SimpleTreeNode { }

}
