namespace DordaVik.Business
{
    class IdentityVerifyProcess : AbstractProcess
    {


        public override CallResult Process(Newtonsoft.Json.Linq.JObject input)
        {
            return Success();
        }
    }
}
