/*
 * Builds System.Linq.Expressions trees in postfix order: callers push leaves with Constant or
 * Push, then call operator methods that pop their operands from the private stack and push the
 * combined node back. Unary operators consume one entry and binary operators consume two, popping
 * the right operand before the left, so whichever operand was pushed first becomes the left side.
 * ArrayLength, ArrayIndex, Throw and Rethrow take their inputs as arguments and only push. Each
 * instance keeps its stack between calls, so the sequence of calls alone decides the shape of the
 * tree, which is read back through Current or Pop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics.Contracts;

namespace Bribevo.Spiritual.Appendix {
  using Linq = System.Linq.Expressions;

  /// <summary>
  /// Expression構築支援クラス. 
  /// </summary>
  [ContractVerification(false)]
  public sealed class ExpressionBuilder {

    /// <summary>
    /// Holds the partially built tree. Every operation takes its operands off the top, unless they
    /// are given as arguments, and pushes exactly one result, so a finished build leaves the whole
    /// expression as the single remaining entry.
    /// </summary>
    private readonly Stack<Linq.Expression> exprStack =
      new Stack<Linq.Expression>();
    
    /// <summary>
    /// Reads the top entry without removing it, so further operators can still consume it;
    /// Stack&lt;T&gt;.Peek throws InvalidOperationException when the stack is empty.
    /// </summary>
    public Linq.Expression Current {
      get { return exprStack.Peek(); }
    }

    /// <summary>
    /// Removes and returns the top entry, for example the finished tree, or a subtree to pass as an
    /// argument to ArrayLength, ArrayIndex or Throw; Stack&lt;T&gt;.Pop throws
    /// InvalidOperationException when the stack is empty.
    /// </summary>
    public Linq.Expression Pop() {
      return exprStack.Pop();
    }

    /// <summary>
    /// Adds an expression built elsewhere, such as a ParameterExpression, as a leaf or a ready
    /// subtree; Stack&lt;T&gt; accepts null, so nothing is checked at this point.
    /// </summary>
    public void Push(Linq.Expression expr) {
      exprStack.Push(expr);
    }

    /// <summary>
    /// Generic unary form where unaryType picks the node kind (for example ExpressionType.Convert
    /// or ExpressionType.Negate) and type supplies the result type that kinds such as Convert need;
    /// the current top entry becomes the operand.
    /// </summary>
    public void MakeUnary(Linq.ExpressionType unaryType, Type type) {
      // Gate.NotEmpty is called on the stack before every Pop in this class, so the emptiness test
      // runs ahead of Stack<T>.Pop.
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.MakeUnary(unaryType, operand, type);
      // Popping one entry and pushing one leaves the depth unchanged: a unary operator replaces
      // the top entry with a node that wraps it.
      exprStack.Push(unary);
    }
    
    /// <summary>
    /// The method argument names a user-defined operator that implements the node; the Expression
    /// factory checks its parameter and return types against the operand.
    /// </summary>
    public void MakeUnary(Linq.ExpressionType unaryType, Type type,
        MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.MakeUnary(
        unaryType, operand, type, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Unchecked arithmetic negation, so at run time negating an int holding int.MinValue wraps
    /// back to int.MinValue instead of failing.
    /// </summary>
    public void Negate() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Negate(operand);
      exprStack.Push(unary);
    }

    public void Negate(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Negate(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// For numeric operands the value passes through unchanged; the node still records the
    /// operator, and the overload below binds a user-defined op_UnaryPlus.
    /// </summary>
    public void UnaryPlus() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.UnaryPlus(operand);
      exprStack.Push(unary);
    }

    public void UnaryPlus(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.UnaryPlus(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Checked negation: with an int operand of int.MinValue the compiled expression throws
    /// OverflowException instead of wrapping.
    /// </summary>
    public void NegateChecked() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.NegateChecked(operand);
      exprStack.Push(unary);
    }

    public void NegateChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.NegateChecked(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// For bool operands this is logical negation, for integral operands a bitwise complement, so
    /// Not on the int 5 yields -6.
    /// </summary>
    public void Not() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Not(operand);
      exprStack.Push(unary);
    }

    public void Not(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Not(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Yields true only when the operand is false; the overload with method binds a user-defined
    /// false operator for non-bool types.
    /// </summary>
    public void IsFalse() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.IsFalse(operand);
      exprStack.Push(unary);
    }

    public void IsFalse(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.IsFalse(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Yields true only when the operand is true; the overload with method binds a user-defined
    /// true operator.
    /// </summary>
    public void IsTrue() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.IsTrue(operand);
      exprStack.Push(unary);
    }

    public void IsTrue(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.IsTrue(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Always bitwise, even where Not would be logical, so it fits integral operands only; ~0 gives
    /// -1.
    /// </summary>
    public void OnesComplement() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.OnesComplement(operand);
      exprStack.Push(unary);
    }

    public void OnesComplement(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.OnesComplement(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Behaves like the C# as operator: type must be a reference or nullable type, and a mismatch
    /// yields null at run time instead of throwing.
    /// </summary>
    public void TypeAs(Type type) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.TypeAs(operand, type);
      exprStack.Push(unary);
    }

    /// <summary>
    /// The operand must have type object or an interface type, and type must be a value type; a
    /// mismatched boxed value fails at run time.
    /// </summary>
    public void Unbox(Type type) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Unbox(operand, type);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Unchecked conversion, so converting the int 300 to byte keeps the low eight bits and gives
    /// 44.
    /// </summary>
    public void Convert(Type type) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Convert(operand, type);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Uses the given conversion method, such as a user-defined op_Implicit or op_Explicit, instead
    /// of a built-in conversion.
    /// </summary>
    public void Convert(Type type, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Convert(operand, type, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Checked conversion: the same int 300 converted to byte throws OverflowException at run time.
    /// </summary>
    public void ConvertChecked(Type type) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.ConvertChecked(operand, type);
      exprStack.Push(unary);
    }

    public void ConvertChecked(Type type, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.ConvertChecked(operand, type, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// The array comes from the argument, not from the stack, and the result is pushed on top of
    /// whatever is there, so depth grows by one; array must be of a one-dimensional array type.
    /// </summary>
    public void ArrayLength(Linq.Expression array) {
      var unary = Linq.Expression.ArrayLength(array);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Wraps a LambdaExpression so that, when the tree runs, it yields the lambda as an expression
    /// tree rather than as a compiled delegate; the popped entry must therefore be a lambda.
    /// </summary>
    public void Quote() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Quote(operand);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Pushes without popping anything; the node is void-typed and is only valid inside the body of
    /// a catch block of a TryExpression.
    /// </summary>
    public void Rethrow() {
      var unary = Linq.Expression.Rethrow();
      exprStack.Push(unary);
    }

    /// <summary>
    /// Gives the rethrow node the stated type so it can stand where a value is expected, such as
    /// one branch of a conditional.
    /// </summary>
    public void Rethrow(Type type) {
      var unary = Linq.Expression.Rethrow(type);
      exprStack.Push(unary);
    }

    /// <summary>
    /// The exception to throw is passed as an argument rather than popped; the pushed node is
    /// void-typed.
    /// </summary>
    public void Throw(Linq.Expression value) {
      var unary = Linq.Expression.Throw(value);
      exprStack.Push(unary);
    }

    /// <summary>
    /// The type argument sets the node's Type so the throw fits a position that needs a value of
    /// that type.
    /// </summary>
    public void Throw(Linq.Expression value, Type type) {
      var unary = Linq.Expression.Throw(value, type);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Computes operand + 1 without storing it back, so a variable operand keeps its value, unlike
    /// PreIncrementAssign.
    /// </summary>
    public void Increment() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Increment(operand);
      exprStack.Push(unary);
    }

    public void Increment(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Increment(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Computes operand - 1 without storing it back; the operand is not modified.
    /// </summary>
    public void Decrement() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Decrement(operand);
      exprStack.Push(unary);
    }

    public void Decrement(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.Decrement(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// The operand must be writable (a parameter, field, property or index); with x = 5 the node
    /// stores 6 in x and its own value is 6.
    /// </summary>
    public void PreIncrementAssign() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PreIncrementAssign(operand);
      exprStack.Push(unary);
    }

    public void PreIncrementAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PreIncrementAssign(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Same write rules as PreIncrementAssign; with x = 5 it stores 4 and yields 4.
    /// </summary>
    public void PreDecrementAssign() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PreDecrementAssign(operand);
      exprStack.Push(unary);
    }

    public void PreDecrementAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PreDecrementAssign(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// With x = 5 it stores 6 in x but yields the old value 5.
    /// </summary>
    public void PostIncrementAssign() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PostIncrementAssign(operand);
      exprStack.Push(unary);
    }

    public void PostIncrementAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PostIncrementAssign(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// With x = 5 it stores 4 in x but yields the old value 5.
    /// </summary>
    public void PostDecrementAssign() {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PostDecrementAssign(operand);
      exprStack.Push(unary);
    }

    public void PostDecrementAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var operand = exprStack.Pop();
      var unary = Linq.Expression.PostDecrementAssign(operand, method);
      exprStack.Push(unary);
    }

    /// <summary>
    /// Bitwise exclusive or bound to a user-defined operator through method; the operand order
    /// follows the pops below.
    /// </summary>
    public void ExclusiveOr(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      // The right operand comes off first because it was pushed last; after Constant(6) and
      // Constant(3) the node is 6 ^ 3, not 3 ^ 6.
      var right = exprStack.Pop();
      // This second check runs after the right operand has already been removed, so a binary
      // operator needs two entries on the stack in total.
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ExclusiveOr(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound exclusive or: left must be writable, receives left ^ right, and the node yields the
    /// stored value.
    /// </summary>
    public void ExclusiveOrAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ExclusiveOrAssign(left, right);
      exprStack.Push(binary);
    }

    public void ExclusiveOrAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ExclusiveOrAssign(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// The conversion lambda converts the operator's result before it is stored in left.
    /// </summary>
    public void ExclusiveOrAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ExclusiveOrAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Without a method this targets double operands and computes through Math.Pow, so
    /// Constant(2.0), Constant(3.0), Power() yields 8.0.
    /// </summary>
    public void Power() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Power(left, right);
      exprStack.Push(binary);
    }

    public void Power(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Power(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound power assignment: left must be writable and receives left raised to right.
    /// </summary>
    public void PowerAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.PowerAssign(left, right);
      exprStack.Push(binary);
    }

    public void PowerAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.PowerAssign(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound power with both an operator method and a conversion lambda applied to the result
    /// before storing.
    /// </summary>
    public void PowerAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.PowerAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Both array and index are arguments, not stack entries; array must be one-dimensional and
    /// index of type int, and the element node is pushed on top.
    /// </summary>
    public void ArrayIndex(
        Linq.Expression array, Linq.Expression index) {
      var binary = Linq.Expression.ArrayIndex(array, index);
      exprStack.Push(binary);
    }

    /// <summary>
    /// The node's type comes from the value's run-time type; a null value yields a constant of type
    /// object.
    /// </summary>
    public void Constant(object value) {
      var expr = Linq.Expression.Constant(value);
      exprStack.Push(expr);
    }

    /// <summary>
    /// Fixes the node type explicitly, for example Constant(null, typeof(int?)) or a derived
    /// instance typed as its base; value must be assignable to type.
    /// </summary>
    public void Constant(object value, Type type) {
      var expr = Linq.Expression.Constant(value, type);
      exprStack.Push(expr);
    }

    /// <summary>
    /// Push the target first and the value second: Push(x), Constant(1), Assign() builds x = 1;
    /// left must be writable and the node yields the assigned value.
    /// </summary>
    public void Assign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Assign(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Generic binary form where binaryType picks the operator; operand order is the same as in the
    /// named methods, left pushed first.
    /// </summary>
    public void MakeBinary(Linq.ExpressionType binaryType) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MakeBinary(binaryType, left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// liftToNull only affects comparison kinds with nullable operands, and method binds a
    /// user-defined operator.
    /// </summary>
    public void MakeBinary(Linq.ExpressionType binaryType,
        bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MakeBinary(
        binaryType, left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// The conversion lambda is used only by Coalesce and compound-assignment kinds; other kinds
    /// reject it.
    /// </summary>
    public void MakeBinary(Linq.ExpressionType binaryType,
        bool liftToNull, MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MakeBinary(
        binaryType, left, right, liftToNull, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Uses a defined equality operator when one exists; for reference types without one it
    /// compares references.
    /// </summary>
    public void Equal() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Equal(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// With nullable operands, liftToNull true gives a bool? result that is null when either side
    /// is null, while false gives a plain bool.
    /// </summary>
    public void Equal(bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Equal(left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Both operands must be reference types, and any overloaded == is ignored, so only object
    /// identity is compared.
    /// </summary>
    public void ReferenceEqual() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ReferenceEqual(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Inequality with the same operand rules and order as Equal.
    /// </summary>
    public void NotEqual() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.NotEqual(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Same liftToNull and method rules as Equal(bool, MethodInfo).
    /// </summary>
    public void NotEqual(bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.NotEqual(left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Reference inequality; both operands must be reference types.
    /// </summary>
    public void ReferenceNotEqual() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ReferenceNotEqual(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left &gt; right; Constant(5), Constant(3), GreaterThan() evaluates to true.
    /// </summary>
    public void GreaterThan() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.GreaterThan(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// liftToNull decides between bool? and bool for nullable operands; method binds a user-defined
    /// comparison.
    /// </summary>
    public void GreaterThan(bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.GreaterThan(
        left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left &lt; right with the first pushed operand on the left.
    /// </summary>
    public void LessThan() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LessThan(left, right);
      exprStack.Push(binary);
    }

    public void LessThan(bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LessThan(left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left &gt;= right; Constant(3), Constant(3) evaluates to true.
    /// </summary>
    public void GreaterThanOrEqual() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.GreaterThanOrEqual(left, right);
      exprStack.Push(binary);
    }

    public void GreaterThanOrEqual(bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.GreaterThanOrEqual(
        left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left &lt;= right with the same push order.
    /// </summary>
    public void LessThanOrEqual() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LessThanOrEqual(left, right);
      exprStack.Push(binary);
    }

    public void LessThanOrEqual(bool liftToNull, MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LessThanOrEqual(
        left, right, liftToNull, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Short-circuits: right is evaluated only when left is true; operands must be bool or a type
    /// with &amp; plus true and false operators.
    /// </summary>
    public void AndAlso() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AndAlso(left, right);
      exprStack.Push(binary);
    }

    public void AndAlso(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AndAlso(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Short-circuits: right is evaluated only when left is false.
    /// </summary>
    public void OrElse() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.OrElse(left, right);
      exprStack.Push(binary);
    }

    public void OrElse(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.OrElse(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Left must be a reference or nullable type; with left a null int? and right the int 0 the
    /// node yields 0, otherwise the left value.
    /// </summary>
    public void Coalesce() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Coalesce(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// The conversion lambda is applied to the left value when it is not null, before it becomes
    /// the result.
    /// </summary>
    public void Coalesce(Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Coalesce(left, right, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Unchecked addition: int.MaxValue + 1 wraps to int.MinValue; two string operands have no
    /// built-in add operator, so strings need the overload with method.
    /// </summary>
    public void Add() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Add(left, right);
      exprStack.Push(binary);
    }

    /// <summary>
    /// method binds the operator, for example a MethodInfo for string.Concat(string, string) to
    /// join two strings.
    /// </summary>
    public void Add(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Add(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound addition: left must be writable, receives left + right, and the node yields the new
    /// value.
    /// </summary>
    public void AddAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddAssign(left, right);
      exprStack.Push(binary);
    }

    public void AddAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddAssign(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// conversion turns the method's result into a value that can be stored back into left.
    /// </summary>
    public void AddAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Checked compound addition: an int overflow throws OverflowException at run time.
    /// </summary>
    public void AddAssignChecked() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddAssignChecked(left, right);
      exprStack.Push(binary);
    }

    public void AddAssignChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddAssignChecked(left, right, method);
      exprStack.Push(binary);
    }

    public void AddAssignChecked(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddAssignChecked(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Checked addition: int.MaxValue + 1 throws OverflowException instead of wrapping.
    /// </summary>
    public void AddChecked() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddChecked(left, right);
      exprStack.Push(binary);
    }

    public void AddChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AddChecked(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left - right; Constant(10), Constant(4), Subtract() yields 6, not -6.
    /// </summary>
    public void Subtract() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Subtract(left, right);
      exprStack.Push(binary);
    }

    public void Subtract(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Subtract(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound subtraction into a writable left; the node yields the new value.
    /// </summary>
    public void SubtractAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractAssign(left, right);
      exprStack.Push(binary);
    }

    public void SubtractAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void SubtractAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Checked compound subtraction: int.MinValue - 1 throws OverflowException.
    /// </summary>
    public void SubtractAssignChecked() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractAssignChecked(left, right);
      exprStack.Push(binary);
    }

    public void SubtractAssignChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractAssignChecked(
        left, right, method);
      exprStack.Push(binary);
    }

    public void SubtractAssignChecked(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractAssignChecked(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Checked subtraction: int.MinValue - 1 throws OverflowException instead of wrapping to
    /// int.MaxValue.
    /// </summary>
    public void SubtractChecked() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractChecked(left, right);
      exprStack.Push(binary);
    }

    public void SubtractChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.SubtractChecked(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left / right; for integers the result truncates toward zero, so 7 / 2 is 3, and
    /// integer division by zero throws DivideByZeroException at run time.
    /// </summary>
    public void Divide() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Divide(left, right);
      exprStack.Push(binary);
    }

    public void Divide(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Divide(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound division into a writable left; with x = 7 and right 2 it stores 3.
    /// </summary>
    public void DivideAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.DivideAssign(left, right);
      exprStack.Push(binary);
    }

    public void DivideAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.DivideAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void DivideAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.DivideAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left % right; the sign follows the left operand, so 7 % 3 is 1 and -7 % 3 is -1.
    /// </summary>
    public void Modulo() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Modulo(left, right);
      exprStack.Push(binary);
    }

    public void Modulo(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Modulo(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound remainder into a writable left; with x = 7 and right 3 it stores 1.
    /// </summary>
    public void ModuloAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ModuloAssign(left, right);
      exprStack.Push(binary);
    }

    public void ModuloAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ModuloAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void ModuloAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ModuloAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Unchecked multiplication; int results wrap on overflow.
    /// </summary>
    public void Multiply() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Multiply(left, right);
      exprStack.Push(binary);
    }

    public void Multiply(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Multiply(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound multiplication into a writable left; the node yields the new value.
    /// </summary>
    public void MultiplyAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyAssign(left, right);
      exprStack.Push(binary);
    }

    public void MultiplyAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void MultiplyAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Checked compound multiplication: overflow throws OverflowException.
    /// </summary>
    public void MultiplyAssignChecked() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyAssignChecked(left, right);
      exprStack.Push(binary);
    }

    public void MultiplyAssignChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyAssignChecked(
        left, right, method);
      exprStack.Push(binary);
    }

    public void MultiplyAssignChecked(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyAssignChecked(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Checked multiplication: int.MaxValue * 2 throws OverflowException.
    /// </summary>
    public void MultiplyChecked() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyChecked(left, right);
      exprStack.Push(binary);
    }

    public void MultiplyChecked(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.MultiplyChecked(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Builds left &lt;&lt; right with the shift count as the right operand; 1 &lt;&lt; 3 yields 8.
    /// </summary>
    public void LeftShift() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LeftShift(left, right);
      exprStack.Push(binary);
    }

    public void LeftShift(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LeftShift(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound left shift into a writable left.
    /// </summary>
    public void LeftShiftAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LeftShiftAssign(left, right);
      exprStack.Push(binary);
    }

    public void LeftShiftAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LeftShiftAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void LeftShiftAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.LeftShiftAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// For signed integers the shift is arithmetic, so -8 &gt;&gt; 1 yields -4.
    /// </summary>
    public void RightShift() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.RightShift(left, right);
      exprStack.Push(binary);
    }

    public void RightShift(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.RightShift(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound right shift into a writable left.
    /// </summary>
    public void RightShiftAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.RightShiftAssign(left, right);
      exprStack.Push(binary);
    }

    public void RightShiftAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.RightShiftAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void RightShiftAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.RightShiftAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Bitwise for integral types (6 &amp; 3 is 2) and logical for bool, but unlike AndAlso both
    /// operands are always evaluated.
    /// </summary>
    public void And() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.And(left, right);
      exprStack.Push(binary);
    }

    public void And(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.And(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound and into a writable left; with x = 6 and right 3 it stores 2.
    /// </summary>
    public void AndAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AndAssign(left, right);
      exprStack.Push(binary);
    }

    public void AndAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AndAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void AndAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.AndAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Bitwise or for integral types (6 | 3 is 7), non-short-circuit for bool, unlike OrElse.
    /// </summary>
    public void Or() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Or(left, right);
      exprStack.Push(binary);
    }

    public void Or(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.Or(left, right, method);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Compound or into a writable left; with x = 6 and right 3 it stores 7.
    /// </summary>
    public void OrAssign() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.OrAssign(left, right);
      exprStack.Push(binary);
    }

    public void OrAssign(MethodInfo method) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.OrAssign(left, right, method);
      exprStack.Push(binary);
    }

    public void OrAssign(MethodInfo method,
        Linq.LambdaExpression conversion) {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.OrAssign(
        left, right, method, conversion);
      exprStack.Push(binary);
    }

    /// <summary>
    /// Built-in exclusive or: 6 ^ 3 yields 5; for bool operands it is true when exactly one side is
    /// true.
    /// </summary>
    public void ExclusiveOr() {
      Gate.NotEmpty(exprStack);

      var right = exprStack.Pop();
      Gate.NotEmpty(exprStack);
      
      var left = exprStack.Pop();
      var binary = Linq.Expression.ExclusiveOr(left, right);
      exprStack.Push(binary);
    }
  }
}
