/*
 * Holds one undoable reference to a TrackedNode of type T and reports its subscribers and
 * dependencies to the tracking framework. Each accepted change goes through TrySetValue. It
 * records a ValueChange step in the context history, writes the field, asks the old target to
 * verify, then asks dependents to accept. On refusal the history is truncated back to the index
 * taken before the step. Two dynamic checks use runtime-binder call sites that are created lazily
 * and cached in nested static classes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Microsoft.CSharp.RuntimeBinder;

#nullable enable
[Serializable]
internal sealed class TrackedReference<T> : DependencySource where T : TrackedNode
{
  private T value;
  /// <summary>
  /// When set, a subscriber that passes the dynamic check in HasSubscriber makes this reference
  /// clear its value. When not set, HasSubscriber only reports IsActive().
  /// </summary>
  private bool verifyOnChange;
  /// <summary>
  /// Blocks re-entry, so a TrySetValue call made while another is still notifying dependents is
  /// refused.
  /// </summary>
  private bool isChanging;

  internal TrackedReference(
    TrackedNode owner,
    UndoHistory history,
    bool option,
    bool verifyOnChange)
    : base(owner, history)
  {
    this.ResetChangeFlag(new StreamingContext());
    this.verifyOnChange = verifyOnChange;
  }

  /// <summary>
  /// Also called from the constructor with a default context. A deserialized copy therefore never
  /// starts with the flag left set.
  /// </summary>
  [OnDeserialized]
  private void ResetChangeFlag(StreamingContext context) => this.isChanging = false;

  /// <summary>
  /// Dynamically invokes a member of this instance, with the name taken from StringDecoder, passing
  /// child with its runtime type, then converts the result to bool. Both call sites are built on
  /// first use and reused afterwards.
  /// </summary>
  internal override bool AcceptsChild(object child)
  {
    if (TrackedReference<T>.InvokeSites.ConvertSite == null)
    {
      TrackedReference<T>.InvokeSites.ConvertSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof (bool), typeof (TrackedReference<T>)));
    }
    Func<CallSite, object, bool> target = TrackedReference<T>.InvokeSites.ConvertSite.Target;
    CallSite<Func<CallSite, object, bool>> convertSite = TrackedReference<T>.InvokeSites.ConvertSite;
    if (TrackedReference<T>.InvokeSites.InvokeSite == null)
    {
      TrackedReference<T>.InvokeSites.InvokeSite = CallSite<Func<CallSite, TrackedReference<T>, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.InvokeSimpleName, StringDecoder.GetString(994995626), (IEnumerable<Type>) null, typeof (TrackedReference<T>), (IEnumerable<CSharpArgumentInfo>) new CSharpArgumentInfo[2]
      {
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null),
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
      }));
    }
    return target.Invoke(convertSite, TrackedReference<T>.InvokeSites.InvokeSite.Target.Invoke(TrackedReference<T>.InvokeSites.InvokeSite, this, child));
  }

  /// <summary>
  /// The argument is ignored. This tries to clear the reference and also succeeds when the value is
  /// already null or the node is Checking or Verified.
  /// </summary>
  internal override bool CanVerifyFrom(object b) => this.TrySetValue(default (T));

  [SpecialName]
  internal override IEnumerable<TrackedNode> GetDependencies() => this.GetContext().GetAllNodes();

  internal T GetValue() => this.value;

  [SpecialName]
  internal override IEnumerable<TrackedNode> GetSubscribers()
  {
    // With no target, every node in the context is reported. Otherwise only the referenced node is
    // reported.
    return (object) this.value == null ? (IEnumerable<TrackedNode>) this.GetContext().GetAllNodes() : (IEnumerable<TrackedNode>) new TrackedNode[1]
    {
      (TrackedNode) this.value
    };
  }

  internal override bool HasSubscriber(object subscriber)
  {
    if (TrackedReference<T>.OperatorSites.IsTrueSite == null)
    {
      TrackedReference<T>.OperatorSites.IsTrueSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof (TrackedReference<T>), new CSharpArgumentInfo[1]
      {
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
      }));
    }
    Func<CallSite, object, bool> target1 = TrackedReference<T>.OperatorSites.IsTrueSite.Target;
    CallSite<Func<CallSite, object, bool>> isTrueSite = TrackedReference<T>.OperatorSites.IsTrueSite;
    if (TrackedReference<T>.OperatorSites.NotEqualSite == null)
    {
      TrackedReference<T>.OperatorSites.NotEqualSite = CallSite<Func<CallSite, object, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.NotEqual, typeof (TrackedReference<T>), new CSharpArgumentInfo[2]
      {
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null),
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.Constant, (string) null)
      }));
    }
    // Together with the steps below, this evaluates subscriber != null && subscriber.<decoded
    // member>(value) dynamically. The member call is skipped when the first operand is false, as
    // && would skip it.
    object obj1 = TrackedReference<T>.OperatorSites.NotEqualSite.Target((CallSite) TrackedReference<T>.OperatorSites.NotEqualSite, subscriber, (object) null);
    if (TrackedReference<T>.OperatorSites.IsFalseSite == null)
    {
      TrackedReference<T>.OperatorSites.IsFalseSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsFalse, typeof (TrackedReference<T>), new CSharpArgumentInfo[1]
      {
        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
      }));
    }
    object obj4;
    if (!TrackedReference<T>.OperatorSites.IsFalseSite.Target((CallSite) TrackedReference<T>.OperatorSites.IsFalseSite, obj1))
    {
      if (TrackedReference<T>.OperatorSites.AndSite == null)
      {
        TrackedReference<T>.OperatorSites.AndSite = CallSite<Func<CallSite, object, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.BinaryOperationLogical, ExpressionType.And, typeof (TrackedReference<T>), new CSharpArgumentInfo[2]
        {
          CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null),
          CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null)
        }));
      }
      Func<CallSite, object, object, object> target2 = TrackedReference<T>.OperatorSites.AndSite.Target;
      CallSite<Func<CallSite, object, object, object>> andSite = TrackedReference<T>.OperatorSites.AndSite;
      object obj2 = obj1;
      if (TrackedReference<T>.OperatorSites.MemberSite == null)
      {
        TrackedReference<T>.OperatorSites.MemberSite = CallSite<Func<CallSite, object, T, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, StringDecoder.GetString(994995647), (IEnumerable<Type>) null, typeof (TrackedReference<T>), new CSharpArgumentInfo[2]
        {
          CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, (string) null),
          CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, (string) null)
        }));
      }
      object obj3 = TrackedReference<T>.OperatorSites.MemberSite.Target((CallSite) TrackedReference<T>.OperatorSites.MemberSite, subscriber, this.value);
      obj4 = target2((CallSite) andSite, obj2, obj3);
    }
    else
    {
      obj4 = obj1;
    }
    // A subscriber that fails the check yields true. A matching one yields the result of clearing
    // the value, or of IsActive(), depending on verifyOnChange.
    return !target1((CallSite) isTrueSite, obj4) || (this.verifyOnChange ? this.TrySetValue(default (T)) : this.IsActive());
  }

  internal bool ResetValue() => this.TrySetValue(default (T));

  /// <summary>
  /// An unchanged value, by reference or by Equals, counts as success and records nothing, as does
  /// a Checking or Verified node. The change is refused while the context is jumping, while the new
  /// target is itself Checking or Verified, or while another change on this reference is in
  /// progress.
  /// </summary>
  private bool TrySetValue(T newValue)
  {
    if (this.Checking || this.Verified || (object) newValue == (object) this.value || (object) newValue != null && ((object) newValue).Equals((object) this.value))
      return true;
    if (this.GetContext().IsJumping() || (object) newValue != null && (newValue.Verified || newValue.Checking) || this.isChanging)
      return false;
    this.GetContext().ShowPendingAlert();
    this.isChanging = true;
    // This index is taken before AppendStep so that a rejected change hands the pre-change
    // position to TruncateAndMoveTo.
    int num = this.GetContext().GetCurrentIndex();
    T previous = this.value;
    this.GetContext().AppendStep(new TrackedReference<T>.ValueChange(this, previous, newValue));
    this.value = newValue;
    // The released target is asked to verify, and its result does not affect the outcome.
    previous?.TryVerify();
    if (this.TryNotifyDependents())
    {
      this.isChanging = false;
      return true;
    }
    this.isChanging = false;
    this.GetContext().TruncateAndMoveTo(num);
    return false;
  }

  /// <summary>
  /// History step for a single reference change, naming the owner as its only node. Apply and
  /// revert write the field directly, without TrySetValue's checks or notifications.
  /// </summary>
  private sealed class ValueChange : ChangeRecord2
  {
    private TrackedReference<T> owner;
    private T previousValue;
    private T newValue;

    internal ValueChange(
      TrackedReference<T> owner,
      T previousValue,
      T newValue)
      : base(new TrackedNode[1]{ owner }, null, null)
    {
      this.owner = owner;
      this.previousValue = previousValue;
      this.newValue = newValue;
    }

    internal override void ApplyState()
    {
      this.owner.value = (T) this.newValue;
    }

    internal override void RevertState()
    {
      this.owner.value = (T) this.previousValue;
    }
  }

  /// <summary>
  /// Because these are static fields of a class nested in a generic type, each closed
  /// TrackedReference&lt;T&gt; has its own set of sites.
  /// </summary>
  private static class InvokeSites
  {
    public static CallSite<Func<CallSite, TrackedReference<T>, object, object>>? InvokeSite;
    public static CallSite<Func<CallSite, object, bool>>? ConvertSite;
  }

  private static class OperatorSites
  {
    public static CallSite<Func<CallSite, object, object, object>>? NotEqualSite;
    public static CallSite<Func<CallSite, object, T, object>>? MemberSite;
    public static CallSite<Func<CallSite, object, object, object>>? AndSite;
    public static CallSite<Func<CallSite, object, bool>>? IsFalseSite;
    public static CallSite<Func<CallSite, object, bool>>? IsTrueSite;
  }
}
