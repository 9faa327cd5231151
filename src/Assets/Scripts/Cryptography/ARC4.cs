/*
 * Implements the RC4 stream cipher. The constructor runs the key schedule once. Each Process call
 * XORs bytes in place with the next keystream bytes, continuing the same stream across calls.
 */
namespace Cryptography
{
    /// <summary>
    /// Arcfour implementation.
    /// </summary>
    public class ARC4
    {
        /// <summary>
        /// State buffer.
        /// </summary>
        readonly byte[] state;

        /// <summary>
        /// Keystream indices; byte arithmetic makes every increment wrap at 256, which gives RC4's
        /// mod-256 steps without an explicit modulo.
        /// </summary>
        byte x, y;

        public ARC4(byte[] key)
        {
            // Alloc state buffer
            state = new byte[256];

            // Initialize x & y values
            x = y = 0;

            // Setup key
            KeySetup(key);
        }

        /// <summary>
        /// Encrypts or decrypts in place, since XOR is its own inverse, and returns count. Because
        /// state, x and y persist, splitting data across calls gives the same output as one call,
        /// as long as the calls come in stream order.
        /// </summary>
        public int Process(byte[] buffer, int start, int count)
        {
            return InternalTransformBlock(buffer, start, count, buffer, start);
        }

        private void KeySetup(byte[] key)
        {
            // Prepare state buffer
            for (int i = 0; i < 256; i++)
                state[i] = (byte)i;

            // Init variables
            x = 0;
            y = 0;

            // Create autokey from seed...
            byte index1 = 0;
            byte index2 = 0;
            for (int counter = 0; counter < 256; counter++)
            {
                // The byte cast does the mod 256. Key bytes are reused in a cycle through index1;
                // for example, a 5-byte key feeds key[0..4], key[0..4], and so on over the 256
                // swaps.
                index2 = (byte)((key[index1] + state[counter] + index2));

                // Swap values
                byte temp = state[counter];
                state[counter] = state[index2];
                state[index2] = temp;

                index1 = (byte)((index1 + 1) % key.Length);
            }
        }

        private int InternalTransformBlock(byte[] inputBuffer, int inputOffset,  int inputCount, byte[] outputBuffer, int outputOffset)
        {
            for (int i = 0; i < inputCount; i++)
            {
                // x wraps from 255 to 0 by byte overflow; each output byte costs one swap and one
                // state lookup.
                x += 1;
                y = (byte)(state[x] + y);

                byte temp = state[x];
                state[x] = state[y];
                state[y] = temp;

                byte xorIndex = (byte)(state[x] + state[y]);
                outputBuffer[outputOffset + i] =  (byte)(inputBuffer[inputOffset + i] ^ state[xorIndex]);

            }
            return inputCount;
        }
    }
}
