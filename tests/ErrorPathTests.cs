/*
 * Reaches non-public members of RequestController and RequestError by reflection: the
 * NeedErrorDialog and dialogPath methods, the TryRequest method and the static aliveApiRequest
 * flag. Each test builds its component on a new GameObject kept in host. The teardown destroys
 * that object and clears aliveApiRequest, so a test that sets the flag cannot make a later request
 * fail.
 */
using System.Collections;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// What the RC stack does with a failed call: which failures show a dialog, which dialog, and
    /// the one-request-at-a-time rule.
    /// </summary>
    [TestFixture]
    public class ErrorPathTests
    {
        /// <summary>
        /// Non-public instance members only; the static aliveApiRequest field is looked up with its
        /// own flags because these would not find it.
        /// </summary>
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

        GameObject host;

        [TearDown]
        public void DestroyHost()
        {
            if (host != null) Object.DestroyImmediate(host);
            // The flag is static, so it outlives the destroyed component; it is reset even when a
            // test made no host.
            typeof(RequestController).GetField("aliveApiRequest", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>
        /// Keeps the new GameObject in host so the teardown removes it, and writes errorType and
        /// errorCode directly, as if a call had already failed with them.
        /// </summary>
        RequestController NewRequest(RequestError.Type type, string code)
        {
            host = new GameObject("RequestController");
            var req = host.AddComponent<RequestController>();
            req.errorType = type;
            req.errorCode = code;
            return req;
        }

        // Version-up, master-update, maintenance, migration error and ban always show their dialog;
        // other API codes follow openErrorDialogApi, network failures openErrorDialogHttp.
        [TestCase(RequestError.Type.ApiFailed, "6", false, false, true)]
        [TestCase(RequestError.Type.ApiFailed, "32303", false, true, false)]
        [TestCase(RequestError.Type.ApiFailed, "32303", true, false, true)]
        [TestCase(RequestError.Type.TimeOut, "500", true, false, false)]
        public void NeedErrorDialog_ForcedCodesIgnoreTheCallersFlags(RequestError.Type type, string code, bool openApi, bool openHttp, bool expected)
        {
            var req = NewRequest(type, code);
            req.openErrorDialogApi = openApi;
            req.openErrorDialogHttp = openHttp;

            // NeedErrorDialog is invoked with no arguments. For example, ApiFailed "32303" gives
            // false when only openErrorDialogHttp is set and true when only openErrorDialogApi is
            // set, while TimeOut "500" gives false although openErrorDialogApi is true.
            Assert.AreEqual(expected, (bool)typeof(RequestController).GetMethod("NeedErrorDialog", Instance).Invoke(req, null));
        }

        // The dialog prefab chosen for each failure (Prefabs/Dialog/<path>).
        [Test]
        public void ErrorDialogPath_FollowsTheFailedCode()
        {
            // The RequestError is added on its own rather than through NewRequest, but it is still
            // kept in host so the teardown destroys it.
            host = new GameObject("RequestError");
            var error = host.AddComponent<RequestError>();
            var dialogPath = typeof(RequestError).GetMethod("dialogPath", Instance);
            // The helper rewrites both fields on the one component before every call, so each
            // assert reads the path for just that type and code pair.
            System.Func<RequestError.Type, string, string> path = (type, code) => {
                error.errorType = type;
                error.errorCode = code;
                return (string)dialogPath.Invoke(error, null);
            };

            Assert.AreEqual("Error/TimeOut", path(RequestError.Type.TimeOut, "500"));
            Assert.AreEqual("Error/Exit", path(RequestError.Type.Exit, "501"));
            Assert.AreEqual("Error/Api/VersionUp", path(RequestError.Type.ApiFailed, "6"));
            Assert.AreEqual("Error/Api/MasterVersionUp", path(RequestError.Type.ApiFailed, "7"));
            Assert.AreEqual("Error/Api/Maintenance", path(RequestError.Type.ApiFailed, "8"));
            // ApiFailed "10" is expected to share the Exit prefab with the Exit type, and "11" and
            // "30601" the common dialog instead of an Error/ path.
            Assert.AreEqual("Error/Exit", path(RequestError.Type.ApiFailed, "10"));
            Assert.AreEqual("Common/DialogNormal", path(RequestError.Type.ApiFailed, "11"));
            Assert.AreEqual("Error/Api/AccountBanned", path(RequestError.Type.ApiFailed, "99"));
            Assert.AreEqual("Common/DialogNormal", path(RequestError.Type.ApiFailed, "30601"));
            // Codes without a dialog of their own in these asserts, such as "4" and "34101", are
            // expected to get the general Error/ApiFailed prefab.
            Assert.AreEqual("Error/ApiFailed", path(RequestError.Type.ApiFailed, "4"));
            Assert.AreEqual("Error/ApiFailed", path(RequestError.Type.ApiFailed, "34101"));
        }

        // While another RC request is in flight, a new one fails at once with Exit / "501" and,
        // with no dialog wanted, finishes without retrying.
        [Test]
        public void SecondRequestWhileOneIsAlive_FailsWithExit501()
        {
            var req = NewRequest(default(RequestError.Type), null);
            // No dialog is wanted for a network-side failure, so the attempt can finish in one
            // step without waiting on a dialog.
            req.openErrorDialogHttp = false;
            // This pretends that another request is in flight; the teardown sets the flag back to
            // false.
            typeof(RequestController).GetField("aliveApiRequest", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);

            // The cast needs TryRequest to return an IEnumerator; the test steps it by hand
            // instead of running it as a coroutine, so one MoveNext exposes the first yielded
            // value.
            var attempt = (IEnumerator)typeof(RequestController).GetMethod("TryRequest", Instance).Invoke(req, null);
            Assert.IsTrue(attempt.MoveNext());

            // Current is a boxed object, so this passes only when the first yielded value is the
            // bool true.
            Assert.AreEqual(true, attempt.Current, "true ends the retry loop of SendRequest");
            Assert.IsTrue(req.error);
            Assert.AreEqual(RequestError.Type.Exit, req.errorType);
            Assert.AreEqual("501", req.errorCode);
        }
    }
}
