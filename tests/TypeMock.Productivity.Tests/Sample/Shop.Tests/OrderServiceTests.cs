/*
 * Sample fixture the IDE tests open. The calls in PlacesAnOrder and ShipsAnOrder get suggestions,
 * while NotATest, which lacks [Test], repeats ShipsAnOrder's call where no tooltip may show.
 */
using NUnit.Framework;

namespace Shop.Tests
{
    [TestFixture]
    public class OrderServiceTests
    {
        [Test]
        public void PlacesAnOrder()
        {
            var service = new OrderService(null);
            service.Place(1, );
        }

        [Test]
        public void ShipsAnOrder()
        {
            var service = new OrderService(null);
            service.Ship();
        }

        public void NotATest()
        {
            var service = new OrderService(null);
            service.Ship();
        }
    }
}
