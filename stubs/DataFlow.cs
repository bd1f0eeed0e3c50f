// Stand-in for the platform's DataFlow library (lifetimes, properties, signals): a small working
// replacement written from the calls the project makes.
using System;
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.DataFlow
{
  /// <summary>Actions added to a lifetime run last-added first when it ends, at once if it has ended.</summary>
  public class Lifetime
  {
    private readonly List<Action> myActions = new List<Action>();

    public static readonly Lifetime Eternal = new Lifetime();

    public bool IsTerminated { get; private set; }

    public void AddAction(Action action)
    {
      lock (myActions)
      {
        if (!IsTerminated)
        {
          myActions.Add(action);
          return;
        }
      }
      action();
    }

    internal void Terminate()
    {
      Action[] actions;
      lock (myActions)
      {
        if (IsTerminated) return;
        IsTerminated = true;
        actions = myActions.ToArray();
        myActions.Clear();
      }
      for (var i = actions.Length - 1; i >= 0; i--)
        actions[i]();
    }
  }

  public class LifetimeDefinition
  {
    private readonly Lifetime myLifetime = new Lifetime();

    public Lifetime Lifetime
    {
      get { return myLifetime; }
    }

    public void Terminate()
    {
      myLifetime.Terminate();
    }
  }

  public static class Lifetimes
  {
    /// <summary>A nested lifetime ends with its parent.</summary>
    public static LifetimeDefinition Define(Lifetime parent = null)
    {
      var definition = new LifetimeDefinition();
      if (parent != null)
        parent.AddAction(definition.Terminate);
      return definition;
    }

    public static LifetimeDefinition Define(LifetimeDefinition parent)
    {
      return Define(parent.Lifetime);
    }
  }

  public interface ISimpleSignal
  {
    void Fire();
    void Advise(Lifetime lifetime, Action handler);
  }

  public interface ISignal<T>
  {
    void Fire(T value);
    void Advise(Lifetime lifetime, Action<T> handler);
  }

  public class Signal<T> : ISignal<T>
  {
    private readonly List<Action<T>> myHandlers = new List<Action<T>>();

    public Signal(Lifetime lifetime, string id)
    {
      lifetime.AddAction(() => { lock (myHandlers) myHandlers.Clear(); });
    }

    public void Fire(T value)
    {
      Action<T>[] handlers;
      lock (myHandlers) handlers = myHandlers.ToArray();
      foreach (var handler in handlers)
        handler(value);
    }

    public void Advise(Lifetime lifetime, Action<T> handler)
    {
      lock (myHandlers) myHandlers.Add(handler);
      lifetime.AddAction(() => { lock (myHandlers) myHandlers.Remove(handler); });
    }
  }

  public class SimpleSignal : ISimpleSignal
  {
    private readonly Signal<bool> mySignal;

    public SimpleSignal(Lifetime lifetime, string id)
    {
      mySignal = new Signal<bool>(lifetime, id);
    }

    public void Fire()
    {
      mySignal.Fire(true);
    }

    public void Advise(Lifetime lifetime, Action handler)
    {
      mySignal.Advise(lifetime, _ => handler());
    }
  }

  public class PropertyChangedEventArgs<T>
  {
    public PropertyChangedEventArgs(T old, T @new)
    {
      Old = old;
      New = @new;
    }

    public T Old { get; private set; }
    public T New { get; private set; }
  }

  public interface IViewable<T>
  {
  }

  public interface IProperty<T>
  {
    T Value { get; }
    void SetValue(T value);
    ISignal<PropertyChangedEventArgs<T>> Change { get; }
  }

  /// <summary>Change is raised only when a new value differs from the old one.</summary>
  public class Property<T> : IProperty<T>
  {
    private readonly object myLock = new object();
    private readonly Signal<PropertyChangedEventArgs<T>> myChange;
    private T myValue;

    public Property(Lifetime lifetime, string id, T value = default(T))
    {
      Id = id;
      myValue = value;
      myChange = new Signal<PropertyChangedEventArgs<T>>(lifetime, id);
    }

    public string Id { get; private set; }

    public T Value
    {
      get { return myValue; }
    }

    public void SetValue(T value)
    {
      T old;
      lock (myLock)
      {
        old = myValue;
        if (EqualityComparer<T>.Default.Equals(old, value)) return;
        myValue = value;
      }
      myChange.Fire(new PropertyChangedEventArgs<T>(old, value));
    }

    public ISignal<PropertyChangedEventArgs<T>> Change
    {
      get { return myChange; }
    }
  }

  public static class DataFlowExtensions
  {
    public static void Advise_HasNew<T>(this ISignal<PropertyChangedEventArgs<T>> change, Lifetime lifetime, Action<PropertyChangedEventArgs<T>> handler)
    {
      change.Advise(lifetime, handler);
    }

    /// <summary>Calls the handler now and on each later change while the value equals the given one.</summary>
    public static void When<T>(this IProperty<T> property, Lifetime lifetime, T value, Action<T> handler)
    {
      property.Change.Advise(lifetime, args => { if (EqualityComparer<T>.Default.Equals(args.New, value)) handler(args.New); });
      if (EqualityComparer<T>.Default.Equals(property.Value, value))
        handler(value);
    }

    public static void FlowInto<T, TTarget>(this IProperty<T> source, Lifetime lifetime, IProperty<TTarget> target, Func<T, TTarget> convert)
    {
      target.SetValue(convert(source.Value));
      source.Change.Advise(lifetime, args => target.SetValue(convert(args.New)));
    }

    public static IProperty<TTarget> Select<T, TTarget>(this IProperty<T> source, Lifetime lifetime, string id, Func<T, TTarget> convert)
    {
      var target = new Property<TTarget>(lifetime, id);
      source.FlowInto(lifetime, target, convert);
      return target;
    }

    /// <summary>Each non-null value gets a lifetime that ends when the value changes.</summary>
    public static void ForEachValue_NotNull<T>(this IProperty<T> property, Lifetime lifetime, Action<Lifetime, T> handler) where T : class
    {
      LifetimeDefinition current = null;
      Action<T> view = value =>
      {
        if (current != null) current.Terminate();
        current = Lifetimes.Define(lifetime);
        if (value != null) handler(current.Lifetime, value);
      };
      property.Change.Advise(lifetime, args => view(args.New));
      view(property.Value);
    }

    public static void LogChanges<T>(this IProperty<T> property, Lifetime lifetime, ILogger logger)
    {
      property.Change.Advise(lifetime, args => logger.Verbose("{0}: {1} -> {2}", (property as Property<T>)?.Id, args.Old, args.New));
    }

    /// <summary>Adds the entry and removes it when the lifetime ends.</summary>
    public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, Lifetime lifetime, TKey key, TValue value)
    {
      dictionary.Add(key, value);
      lifetime.AddAction(() => dictionary.Remove(key));
    }
  }
}
