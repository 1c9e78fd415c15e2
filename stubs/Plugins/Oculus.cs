// Stand-in for the Oculus platform SDK. There is no store or licence server here: the entitlement
// check always answers an error, checkout answers unpaid and adds nothing, and the product list is an
// error unless a test sets a catalogue with IAP.SetCatalogue.
using System;
using System.Collections;
using System.Collections.Generic;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
    public static class Core
    {
        public static void Initialize(string appId) { }
    }

    public class Message
    {
        readonly Error error;
        readonly ProductList products;
        internal Message(Error error, ProductList products) { this.error = error; this.products = products; }
        public bool IsError => error != null;
        public Error GetError() => error;
        public ProductList GetProductList() => products;
    }

    public class Request
    {
        readonly Message message;
        internal Request(Message message) { this.message = message; }
        /// <summary>Answers at once: the stand-in has nothing to wait for.</summary>
        public Request OnComplete(Action<Message> callback) { callback?.Invoke(message); return this; }
    }

    public static class Entitlements
    {
        public static Request IsUserEntitledToApplication() =>
            new Request(new Message(new Error(6, 403, "no licence server: the user is not entitled"), null));
    }

    public static class IAP
    {
        static List<Product> catalogue;
        /// <summary>The stand-in's own call, for tests: the products the store offers.</summary>
        public static void SetCatalogue(IEnumerable<Product> products) => catalogue = products == null ? null : new List<Product>(products);
        public static Request GetProductsBySKU(string[] skus)
        {
            if (catalogue == null) return new Request(new Message(new Error(1, 0, "no store: products unavailable"), null));
            return new Request(new Message(null, new ProductList(catalogue.FindAll(p => Array.IndexOf(skus, p.Sku) >= 0 || skus.Length == 0))));
        }
    }

    public static class CAPI
    {
        /// <summary>Checkout answers unpaid: nothing is bought.</summary>
        public static ulong ovr_IAP_LaunchCheckoutFlow(string sku) { Checkout(sku); return 0; }
        internal static Request Checkout(string sku) => new Request(new Message(new Error(2, 402, "checkout of " + sku + " not paid"), null));
    }
}

namespace Oculus.Platform.Models
{
    public class Error
    {
        public Error(int code, int httpCode, string message) { Code = code; HttpCode = httpCode; Message = message; }
        public int Code { get; }
        public int HttpCode { get; }
        public string Message { get; }
    }

    public class Product
    {
        public Product(string sku, string description, string formattedPrice) { Sku = sku; Description = description; FormattedPrice = formattedPrice; }
        public string Sku { get; }
        public string Description { get; }
        public string FormattedPrice { get; }
    }

    public class ProductList : IEnumerable<Product>
    {
        readonly List<Product> items;
        public ProductList(IEnumerable<Product> items) { this.items = new List<Product>(items); }
        public int Count => items.Count;
        public IEnumerator<Product> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
