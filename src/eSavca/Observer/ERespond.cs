using System;

namespace eSavca.Observer
{
    /// <summary>
    /// An event with optional data. A listener answers a request through MethOut, during the
    /// DispatchEvent call that delivers it.
    /// </summary>
    public class ERespond : EBase
    {
        public const string Clicked = "Clicked";

        public object Data { get; private set; }

        public Action<object> MethOut { get; private set; }

        public ERespond(string type) : base(type)
        {
        }

        public ERespond(string type, object data) : base(type)
        {
            Data = data;
        }

        public ERespond(Action<object> methOut, string type) : base(type)
        {
            MethOut = methOut;
        }

        public ERespond(Action<object> methOut, object data, string type) : base(type)
        {
            MethOut = methOut;
            Data = data;
        }
    }
}
