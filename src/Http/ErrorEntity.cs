/*
 * Shape of a server error reply: a result object holding a list of error strings.
 */
using System;

namespace Http {
    public class ErrorEntity {
        [Serializable]
        public class Result {
            public Error result;
        }

        [Serializable]
        public class Error {
            public System.Collections.Generic.List<string> error;
        }
    }
}
