/*
 * Holds a JSON reply of code, message and data; code 0 means success, 1 failure.
 */
using System;

namespace CNISClient.Common.Utils {
    public class Result<T> {

        public const int SUCCESS_CODE = 0;
        public const int FAIL_CODE = 1;

        public int code { get; set; }

        public String message { get; set; }

        public T data { get; set; }

    }
}
