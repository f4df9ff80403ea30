/*
 * Holds serializable border settings, turning one border type and one edge width into a WPF
 * Thickness and reporting whether the settings are still at their default.
 */
using Common;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Common;

[Serializable]
[ProtoBuf.ProtoContract]
public class BorderOptions : IHasIsDefault
{
    /// <summary>
    /// IsRequired makes protobuf-net write this value even when it is zero.
    /// </summary>
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public double EdgeValue;
    [ProtoBuf.ProtoMember(2)]
    public string Brush;
    [ProtoBuf.ProtoMember(3)]
    public BorderTypes BorderType;

    /// <summary>
    /// The flags follow Thickness order (left, top, right, bottom), as the single-side cases show.
    /// Outer and All set all four sides, Inner and NoBoder give a zero Thickness, and any other
    /// value throws.
    /// </summary>
    public Thickness BorderThickness => BorderType switch
    {
        BorderTypes.Outer or BorderTypes.All => ThicknessHelper.Create(true, true, true, true)
            .Multiply(EdgeValue),
        BorderTypes.BottomOnly => ThicknessHelper.Create(false, false, false, true)
            .Multiply(EdgeValue),
        BorderTypes.LeftOnly => ThicknessHelper.Create(true, false, false, false)
            .Multiply(EdgeValue),
        BorderTypes.RightOnly => ThicknessHelper.Create(false, false, true, false)
            .Multiply(EdgeValue),
        BorderTypes.TopOnly => ThicknessHelper.Create(false, true, false, false)
            .Multiply(EdgeValue),
        BorderTypes.Inner or BorderTypes.NoBoder => new Thickness(),
        _ => throw new ArgumentOutOfRangeException(nameof(BorderType)),
    };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsDefault()
    {
        return EdgeValue.IsAlmostZero(1e-05) && string.IsNullOrWhiteSpace(Brush) && BorderType == BorderTypes.Outer;
    }
}
