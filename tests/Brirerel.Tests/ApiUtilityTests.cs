/*
 * Checks ApiUtility and the request, response and controller helpers against small fixed inputs:
 * query parsing and decoding, parameter lookup in Data and then in the URL, path segments, method
 * names, IP trimming, filling a response from Json, lists and records, error handling, default
 * controllers and path joining. Each test builds its own ApiRequest, ApiResponse or ApiOptions, so
 * no state passes between tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Brirerel.Network;
using Brirerel.Web;
using Xunit;

namespace Brirerel.Tests
{
    public class ApiUtilityTests
    {
        /// <summary>
        /// A record type that Respond takes either alone or as a list item.
        /// </summary>
        private class Row : IRecord
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// A controller with no initializer and no default action, so only what SetProperties and
        /// the options supply affects it.
        /// </summary>
        private class Plain : ApiController
        {
            public Plain() : base((Func<ApiController, bool>)null, null) { }
        }

        /// <summary>
        /// Registered through SetDefault&lt;Fallback&gt;; its Process leaves a "ran" mark that
        /// shows the default controller was run.
        /// </summary>
        private class Fallback : DefaultController
        {
            public override void Process() { Response["ran"] = "fallback"; }
        }

        [Fact]
        public void ParametersSplitsAndDecodesTheQuery()
        {
            // Repeated keys stay as separate pairs in their order, a key without '=' gets an empty
            // value, %20 is decoded unless the second argument is false, and null gives an empty
            // list.
            var pairs = ApiUtility.Parameters("?a=1&b&c=x%20y&a=2");
            Assert.Equal(new[] { "a=1", "b=", "c=x y", "a=2" }, pairs.ConvertAll(p => p.Key + "=" + p.Value));
            Assert.Equal("x%20y", ApiUtility.Parameters("c=x%20y", false)["c"]);
            Assert.Empty(ApiUtility.Parameters(null));
        }

        [Fact]
        public void ParameterOfEncodedTextTrimsAndTellsEmptyFromMissing()
        {
            // Keys match regardless of case. With decoding on, the value is trimmed, "a=" gives an
            // empty string and a key that is absent gives null.
            Assert.Equal("Ab", ApiUtility.Parameter("?X=1&A=%20Ab%20", true, "a"));
            Assert.Equal(" Ab ", ApiUtility.Parameter("A=%20Ab%20", false, "a"));
            Assert.Equal("", ApiUtility.Parameter("a=&b=1", true, "a"));
            Assert.Null(ApiUtility.Parameter("b=1", true, "a"));
        }

        [Fact]
        public void ParameterOfRequestTakesDataBeforeUrl()
        {
            // Data is searched before the URL. An exact-case key wins, so "NAME" gives the trimmed
            // "upper" while "Name" gives "lower". "q" exists only in the URL and comes back
            // decoded and trimmed.
            var request = new ApiRequest { Data = Json.From("{\"name\":\"lower\",\"NAME\":\" upper \",\"empty\":\"\"}") };
            request.Parameters = ApiUtility.Parameters("name=url&Q=%20Url%20&empty=");
            Assert.Equal("upper", request.Parameter("NAME"));
            Assert.Equal("lower", request.Parameter("Name"));
            Assert.Equal("Url", request.Parameter("q"));
            Assert.Equal("", request.Parameter("empty"));
            Assert.Null(request.Parameter("none"));
        }

        [Fact]
        public void SegmentalPicksAPartOfThePath()
        {
            // With no index, the last segment is returned still encoded. Indexes count from 1, so
            // with three segments both 0 and 4 give null.
            var request = new ApiRequest { Url = new Uri("http://127.0.0.1/a/b/c%20d") };
            Assert.Equal("c%20d", request.Segmental());
            Assert.Equal("c d", request.Segmental(3, true));
            Assert.Equal("a", request.Segmental(1));
            Assert.Null(request.Segmental(0));
            Assert.Null(request.Segmental(4));
        }

        [Theory]
        [InlineData("get", HttpMethod.GET)]
        [InlineData("Delete", HttpMethod.DELETE)]
        [InlineData("GETPOST", HttpMethod.POST)]
        [InlineData("FETCH", HttpMethod.NULL)]
        [InlineData("", HttpMethod.NULL)]
        public void MethodParsesTheName(string text, HttpMethod method)
        {
            // Case is ignored, an unknown or empty name gives HttpMethod.NULL, and "GETPOST" is
            // expected to give POST.
            Assert.Equal(method, ApiUtility.Method(text));
        }

        [Fact]
        public void TrimIPAndForwardedIP()
        {
            // The port and surrounding spaces are dropped. Text that is not an address, or null,
            // gives an empty string. Only the X-Forwarded-For entries that reduce to an address
            // are kept.
            Assert.Equal("10.0.0.1", ApiUtility.TrimIP(" 10.0.0.1:8080 "));
            Assert.Equal("", ApiUtility.TrimIP("host:80"));
            Assert.Equal("", ApiUtility.TrimIP(null));
            var headers = new StringPairs();
            headers.Add("X-Forwarded-For", "1.2.3.4, bad,5.6.7.8:90");
            Assert.Equal(new[] { "1.2.3.4", "5.6.7.8" }, ApiUtility.GetForwardedIP(headers));
            Assert.Empty(ApiUtility.GetForwardedIP(new StringPairs()));
        }

        [Fact]
        public void RespondWithJsonListAndRecord()
        {
            var response = new ApiResponse();
            // Respond returns null on success. Json keys come out in lower case, and a list adds
            // count and list next to what Data already holds. A record with false replaces Data
            // and keeps property names as declared. A null list returns non-null and sets status
            // "error".
            Assert.Null(ApiUtility.Respond(response, Json.From("{\"A\":{\"B\":1}}")));
            Assert.Equal("{\"a\":{\"b\":1}}", response.Data.ToString());

            response["keep"] = "k";
            Assert.Null(ApiUtility.Respond(response, new List<Row> { new Row { Name = "x" } }));
            Assert.Equal("{\"a\":{\"b\":1},\"keep\":\"k\",\"count\":1,\"list\":[{\"name\":\"x\",\"count\":0}]}", response.Data.ToString());

            Assert.Null(ApiUtility.Respond(response, new Row { Name = "y", Count = 2 }, false));
            Assert.Equal("{\"Name\":\"y\",\"Count\":2}", response.Data.ToString());

            Assert.NotNull(ApiUtility.Respond(response, (IList)null));
            Assert.Equal("error", response.Status);
        }

        [Fact]
        public void ErrorAndExceptionDropTheModel()
        {
            // Error drops the model and closes the stream of a stream model.
            var response = new ApiResponse();
            var stream = new MemoryStream();
            response.Model = new ApiStreamModel { Stream = stream };
            response.Error("bad");
            Assert.Null(response.Model);
            Assert.False(stream.CanRead);
            Assert.Equal("error", response.Status);
            Assert.Equal("bad", response.Message);

            response.Model = new ApiTextModel();
            ApiUtility.Exception(response, new InvalidOperationException("boom"));
            Assert.Null(response.Model);
            Assert.Equal("exception", response.Status);
            Assert.Equal("boom", response.Message);
            // Exception also drops the model and stores the exception's full type name under
            // "type".
            Assert.Equal(typeof(InvalidOperationException).FullName, response["type"]);
        }

        [Fact]
        public void CreateAndUseDefaultRunTheDefaultControllersProcess()
        {
            // Create<Plain> shares the current request. UseDefault runs the registered
            // controller's Process on the shared response. SetDefault() with no type clears it, so
            // "ran" stays unset.
            var options = new ApiOptions();
            options.SetDefault<Fallback>();
            var current = new Plain();
            ApiUtility.SetProperties(current, new ApiRequest(), new ApiResponse(), options);
            var created = current.Create<Plain>();
            Assert.Same(current.Request, created.Request);
            created.UseDefault();
            Assert.Equal("fallback", current.Response["ran"]);

            options.SetDefault();
            ApiUtility.SetProperties(current, new ApiRequest(), new ApiResponse(), options);
            current.UseDefault();
            Assert.Null(current.Response["ran"]);
        }

        [Fact]
        public void MapPathJoinsCleanParts()
        {
            // Both '/' and '\' split parts, characters such as '*', '<' and '>' are dropped, and a
            // single part comes back unchanged.
            Assert.Equal(Path.Combine("a", "b", "c", "d"), ApiUtility.MapPath("a/b", "c\\d"));
            Assert.Equal(Path.Combine("a", "b"), ApiUtility.MapPath("a*", "<b>"));
            Assert.Equal("a", ApiUtility.MapPath("a"));
        }
    }
}
