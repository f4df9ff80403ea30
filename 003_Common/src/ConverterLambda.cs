/*
 * Adapts a delegate to the IConverter interface, so any Func can be passed where a converter
 * object is expected.
 */
using System;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ConverterLambda<TIn, TOut> : IConverter<TIn, TOut>
    {
        private readonly Func<TIn, TOut> _func;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConverterLambda(Func<TIn, TOut> func)
        {
            _func = func;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TOut Convert(TIn obj)
        {
            return _func(obj);
        }
    }
}
