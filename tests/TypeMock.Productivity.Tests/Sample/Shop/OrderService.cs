/*
 * Sample library compiled into Shop.dll. OrderService's overloads take an interface and an
 * abstract class, kinds the plug-in fakes, so the sample tests' calls have ILogger and Clock to
 * suggest. Mark takes an enum and a delegate, kinds that PluginTests shows get no suggestion.
 */
using System;

namespace Shop
{
    public interface ICalculator
    {
        int Total(int count);
    }

    public interface ILogger
    {
        void Log(string text);
    }

    public abstract class Clock
    {
        public abstract DateTime Now { get; }
    }

    public enum Priority { Low, High }

    public class OrderService
    {
        public OrderService(ICalculator calculator)
        {
        }

        public void Place(int count, ILogger logger)
        {
        }

        public void Place(string name, Clock clock)
        {
        }

        public void Ship(ILogger logger)
        {
        }

        public void Ship(Clock clock)
        {
        }

        public void Mark(Priority priority, Action done)
        {
        }
    }
}
