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

        public void NotATest()
        {
            var service = new OrderService(null);
            service.Ship();
        }
    }
}
