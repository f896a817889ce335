/*
 * Tests CSecureVar: values read back across many sets of int, float and bool, and the game's
 * reaction when a storage byte changes. TamperableInt subclasses it to reach the protected storage
 * and alter the first byte of the current slot. The next Get is then expected to open the
 * falsification warning, and closing that warning requests application quit.
 */
using System;
using SGuard;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SecureVarTests
    {
        class TamperableInt : CSecureVar<int>
        {
            /// <summary>
            /// XOR changes bits in the first byte of the slot that Get currently reads.
            /// </summary>
            public void FlipStoredByte() { m_pstStrg[GetCurrentStrgIndex()].acStorage[0] ^= 0x5A; }
        }

        [Fact]
        public void ValuesReadBackAcrossManySetsForEachStoredType()
        {
            CSecureVar<int> i = new CSecureVar<int>();
            CSecureVar<float> f = new CSecureVar<float>(1.5f);
            CSecureVar<bool> b = new CSecureVar<bool>();
            Assert.Equal(0, i.Get());
            Assert.False(b.Get());
            Assert.Equal(1.5f, f.Get());
            // The fixed seed 7 makes the 500 values the same on every run.
            Random random = new Random(7);
            for (int n = 0; n < 500; n++)
            {
                int iv = random.Next(int.MinValue, int.MaxValue);
                float fv = (float)(random.NextDouble() * 1e6 - 5e5);
                bool bv = n % 3 == 0;
                i.Set(iv);
                f.Set(fv);
                b.Set(bv);
                Assert.Equal(iv, i.Get());
                Assert.Equal(fv, f.Get());
                Assert.Equal(bv, b.Get());
            }
        }

        [Fact]
        public void AFlippedStorageByteShowsTheWarningAndTheGameQuitsOnceItIsClosed()
        {
            GameRun run = new GameRun();
            run.Host.Start("Lobby");
            run.Run("frames 2");
            TamperableInt v = new TamperableInt();
            v.Set(1234);
            Assert.Equal(1234, v.Get());
            Assert.DoesNotContain("InfoPopup", run.Run("tree"));
            v.FlipStoredByte();
            // The Get after the change is what sets off the warning; its value is ignored.
            v.Get();
            // quitRequested is reset in finally, so later tests don't start with a quit pending.
            try
            {
                Assert.Contains(LangPack.Get("FalsificationWarning"), run.Run("frames 2", "tree InfoPopup(Clone)"));
                Assert.False(Application.quitRequested);
                run.Run("click InfoPopup(Clone)/closeBtn", "frames 60");
                Assert.True(Application.quitRequested);
            }
            finally { Application.quitRequested = false; }
        }
    }
}
