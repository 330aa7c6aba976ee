/*
 * Plays text as Morse code through a looping DirectSound buffer on a dedicated thread. CWSendTekst
 * turns the text into a string of element codes with TekstTilMorse and starts AfspilLyd. AfspilLyd
 * builds the device, a one-second ring buffer and the prebuilt sample slices
 * (CreateStreamingBuffer, SinGenerator, Danbuffere). It then refills the part just played each
 * time the play cursor passes a half-way notification. FyldBuffer writes one fixed-length slot per
 * element and carries an element that does not fit at a block's end into the next block through
 * m_StartLength and m_RestLength. The caller's thread and the playback thread share TegnElementer
 * under lockObject, so text sent while playing is appended to the running stream, and reaching the
 * ';' terminator or a Stop ends the loop and raises TxEnded.
 */
using Microsoft.DirectX.DirectSound;
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace MorseTX
{
    public class Lydstykke : IDisposable
    {

        public short[] PrikBuffer
        {
            get { return m_PrikBuffer; }
        }


        /// <summary>
        /// The setters replace a slice only until the next start, because Danbuffere rebuilds all
        /// five slices from the generated sine each time.
        /// </summary>
        public short[] StregStartBuffer
        {
            get { return m_StregStartBuffer; }
            set { m_StregStartBuffer = value; }
        }
        public short[] StregMidteBuffer
        {
            get { return m_StregMidteBuffer; }
            set { m_StregMidteBuffer = value; }
        }

        public short[] StregSlutBuffer
        {
            get { return m_StregSlutBuffer; }
            set { m_StregSlutBuffer = value; }
        }

        public short[] PauseBuffer
        {
            get { return m_PauseBuffer; }
            set { m_PauseBuffer = value; }
        }

        /// <summary>
        /// Queue of element codes read one at a time by NextTegnElement: '4' is a dot, '1' '2' '3'
        /// are the three slices of a dash, ' ' is silence and ';' is the end marker. Any other
        /// character plays as silence in FyldBuffer.
        /// </summary>
        public StringBuilder TegnElementer
        {
            get { return m_TegnElementer; }
            set { m_TegnElementer = value; }
        }

        private short[] m_GrundBuffer;
        private short[] m_PrikBuffer;
        private short[] m_StregStartBuffer;
        private short[] m_StregMidteBuffer;
        private short[] m_StregSlutBuffer;
        private short[] m_PauseBuffer;
        private CwAlfabet m_cwTegn;
        private char m_Tegn;
        private StringBuilder m_TegnElementer;
        /// <summary>
        /// Carry-over between FyldBuffer calls: m_StartLength is how many samples of m_Tegn fit at
        /// the end of the last block, and m_RestLength is the remainder written at the start of the
        /// next block.
        /// </summary>
        private int m_RestLength;
        private int m_StartLength;
        /// <summary>
        /// Length in samples of one element slot; every dot slice, dash slice, pause and terminator
        /// takes exactly this many samples.
        /// </summary>
        public int m_PrikLen;
        
        public string Tekst
        {
            get { lock (m_locktekst) { return m_tekst; } }
            set { lock (m_locktekst) { m_tekst = value; } }
        }


        private int m_sampleRate = 44100;
        private short m_channels = 1; // Mono
        private short m_bits = 16; // 16 bit
        
        private int m_wpm = 30;
        private int m_tone = 800;
        private int m_volume = 32000;
        private int m_farnsworth = 0;

        /// <summary>
        /// Read index into TegnElementer; it keeps counting past the end, where every read yields
        /// the terminator.
        /// </summary>
        private int m_morsetegnNr = 0;
        // Tegnet som angiver at der ikke er flere morsetegn i TegnElementer
        private char m_Sluttegn = ';';

        private Device m_device;

        private SecondaryBuffer m_SecondaryBuffer;
        private const int m_soundBufferDele = 2; // Der skal bruges to dele til at illudere streaming buffer 
        BufferPositionNotify[] posNotify;

        /// <summary>
        /// One auto-reset event per buffer half, signalled by DirectSound when the play cursor
        /// passes that half's last byte.
        /// </summary>
        AutoResetEvent[] fillEvent = new AutoResetEvent[m_soundBufferDele];
        /// <summary>
        /// Upper bound in milliseconds on each wait, so the loop rechecks running even without a
        /// notification.
        /// </summary>
        private int waitTimeOut = 1000;
        private string m_tekst = string.Empty;
        private object m_locktekst = new object();
        /// <summary>
        /// Guards TegnElementer between the caller's thread and the playback thread.
        /// </summary>
        private object lockObject = new object();

        public delegate void TxEndedHandler(object o, EventArgs e);
        public event TxEndedHandler TxEnded;

        /// <summary>
        /// Raised on the playback thread with each block of samples written to the sound buffer.
        /// </summary>
        public delegate void BufferWrittenHandler(object o, short[] buffer);
        public event BufferWrittenHandler BufferWritten;

        public bool Running { get => running; set => running = value; }

        private bool running;
        private Thread cwTx;
        private IntPtr m_handle;
        Stopwatch sw = new Stopwatch();

        /// <summary>
        /// Class til at sende Morsetekst på PC-højttaler
        /// </summary>
        public Lydstykke()
        {
            m_cwTegn = new CwAlfabet();
        }

        /// <summary>
        /// Sender CW-tekst
        /// </summary>
        /// <param name="handle">Handle på vinduet der kalder metoden</param>
        /// <param name="tekst">CW-teksten der skal sendes</param>
        /// <param name="wpm">Hastigheden hvormed der skal sendes</param>
        /// <param name="tone">Tonefrekvensen der skal sendes</param>
        /// <param name="volume">Lydstyrken</param>
        public void CWSendTekst(IntPtr handle, string tekst, int wpm = 30, int tone = 800, int volume = 32000, int farnsworth = 0)
        {
            // wpm, tone, volume and the owner handle are only read by CreateStreamingBuffer at the
            // next thread start; a call made while playing changes only the Farnsworth spacing of
            // the newly appended text.
            m_handle = handle;
            m_wpm = wpm;
            m_tone = tone;
            m_volume = volume;
            m_farnsworth = farnsworth;

            // After a Stop the old thread may still be waiting on its buffer; it must end before
            // the new text is queued, or it wakes and plays that text as well.
            if (!Running && cwTx != null)
            {
                cwTx.Join();
            }

            if (TegnElementer == null)
            {
                TegnElementer = new StringBuilder();
                TegnElementer.Length = 0;
            }
            // While running, new text is appended to the elements already queued, and the running
            // thread plays it without a restart. The thread reads the elements under the same lock.
            lock (lockObject)
            {
                // Removing the old ';' lets playback run on into the appended text instead of
                // ending at the previous terminator.
                TegnElementer.Replace(m_Sluttegn.ToString(), string.Empty);
                TegnElementer.Append(TekstTilMorse(tekst.ToUpper()));
            }

            if (Running)
            {
                return;
            }

            // A fresh start carries no partial element: with m_StartLength 0 the first FyldBuffer
            // writes a whole slot for m_Tegn, which after Stop is '\0' and so comes out as
            // silence.
            m_RestLength = 0;
            m_StartLength = 0;
            m_morsetegnNr = 0;

            cwTx = new Thread(AfspilLyd);
            cwTx.Priority = ThreadPriority.Highest;
            cwTx.Name = "AfspilLyd";
            Running = true;
            cwTx.Start();

        }

        /// <summary>
        /// Afspiller lyden i denne funktion der køres i separat tråd
        /// </summary>
        private void AfspilLyd()
        {
            lock (cwTx)
            {
                // A Stop that ran before this thread got here leaves nothing to play.
                if (!Running) return;
                CreateStreamingBuffer(m_handle);
                // BufferBytes is 88200 for one second of 16-bit mono at 44100 Hz, so dividing by 2
                // gives 44100, the whole buffer in samples rather than half of it.
                int bufferFullLen = m_SecondaryBuffer.Caps.BufferBytes / m_soundBufferDele;
                short[] soundData = new short[bufferFullLen];
                ClearBuffer(soundData);
                Trace.WriteLine("Nulstil hele lydbufferen");
                m_SecondaryBuffer.Write(0, soundData, LockFlag.EntireBuffer);


                Trace.WriteLine("Fyld hele bufferen først");
                // The whole ring is filled before Play so the first second is ready; after that
                // only the part already played is refilled.
                FyldBuffer(soundData, soundData.Length);
                m_SecondaryBuffer.Write(0, soundData, LockFlag.EntireBuffer);
                BufferWritten?.Invoke(this, soundData);
                
                Trace.WriteLine("Start lyd");
                m_SecondaryBuffer.SetCurrentPosition(0);
                m_SecondaryBuffer.Play(0, BufferPlayFlags.Looping);

                // Sample index up to which the ring holds data written for the coming pass.
                int lastWritten = 0;
                bool status = true;
                sw.Restart();

                // Ends when FyldBuffer reports the terminator or when Stop or Dispose clears
                // running.
                while (status && running)
                {
                    Trace.WriteLine("status " + status.ToString() + ", waitTimeOut: " + waitTimeOut.ToString());

                    // Wakes on either half's notification or after waitTimeOut; the result is
                    // ignored because the cursor is read either way.
                    WaitHandle.WaitAny(fillEvent, waitTimeOut, true);

                    
                    Trace.WriteLine("TID: " + sw.ElapsedMilliseconds.ToString() +
                                    " m_tegn: " + m_Tegn.ToString() +
                                    " Status:" + status.ToString() + " running: " + running.ToString());

                    // PlayPosition is in bytes; dividing by m_soundBufferDele, which is 2, gives
                    // the 16-bit sample index.
                    int playpos = m_SecondaryBuffer.PlayPosition / m_soundBufferDele;

                    if (playpos == lastWritten)
                    {
                    }
                    else
                    {
                        //Beregn reststørrelsen og fyld buffer med restlængde
                        int soundbufferRestLen = (playpos - lastWritten + bufferFullLen) % bufferFullLen;
                        
                        soundData = new short[soundbufferRestLen];
                        status = FyldBuffer(soundData, soundData.Length);
                        Trace.WriteLine("Buffer skrives. lastWritten * 2: " + ((lastWritten * m_soundBufferDele)).ToString() + ", sounddata.length: " + soundData.Length.ToString());
                        // The byte offset is the sample index times 2, and the block replaces
                        // audio the cursor has already played.
                        m_SecondaryBuffer.Write(lastWritten * m_soundBufferDele, soundData, LockFlag.None);
                        // Each block after the first is a fresh array, so a BufferWritten handler
                        // may keep it.
                        BufferWritten?.Invoke(this, soundData);

                        lastWritten = playpos;
                    }
                }
                sw.Stop();
                // Stop raises TxEnded here on the playback thread, whether the loop ended at the
                // terminator or after an outside Stop.
                Stop();
                m_SecondaryBuffer.Dispose();
            }
        }

        private void ClearBuffer(short[] soundBuffer)
        {
            Array.Clear(soundBuffer, 0, soundBuffer.Length);
        }

        /// <summary>
        /// Fills soundBuffer with consecutive element slots of m_PrikLen samples and returns false
        /// when the block ends on the ';' terminator. It first finishes the element split off at
        /// the end of the previous block, then writes whole slots, then starts the next element in
        /// whatever space is left.
        /// </summary>
        private bool FyldBuffer(short[] soundBuffer, int soundBufferLen)
        {
            int playpos = m_SecondaryBuffer.PlayPosition;
            int writepos = m_SecondaryBuffer.WritePosition;
            Trace.WriteLine("playpos: " + playpos.ToString() + ", writepos: " + writepos.ToString());
            Trace.WriteLine("soundBuffer.length: " + soundBuffer.Length.ToString() + ", bufferDelLængde: " + soundBufferLen.ToString());

            // Any part not covered by a case in the switches below stays zero, which is silence.
            ClearBuffer(soundBuffer);
            int bufferIndex = 0;
            bool status = true;

            BeregnRest(soundBufferLen);

            Trace.WriteLine("m_Tegn: " + m_Tegn.ToString() + ", bufferIndex: " + bufferIndex.ToString() + "\tm_PrikLen: " + m_PrikLen.ToString() + "\tRest: " + m_RestLength.ToString());

            // Rest is 0 only when the previous block ended on a slot boundary; a positive rest
            // continues m_Tegn from sample m_StartLength of its slice.
            if (m_RestLength > 0)
            {
                short[] restBuffer = new short[m_RestLength];
                switch (m_Tegn)
                {
                    case '4': Array.Copy(m_PrikBuffer, m_StartLength, restBuffer, 0, m_RestLength); break;
                    case '1': Array.Copy(m_StregStartBuffer, m_StartLength, restBuffer, 0, m_RestLength); break;
                    case '2': Array.Copy(m_StregMidteBuffer, m_StartLength, restBuffer, 0, m_RestLength); break;
                    case '3': Array.Copy(m_StregSlutBuffer, m_StartLength, restBuffer, 0, m_RestLength); break;
                    case ' ':
                    case ';': Array.Copy(m_PauseBuffer, m_StartLength, restBuffer, 0, m_RestLength); break;
                }
                Array.Copy(restBuffer, 0, soundBuffer, bufferIndex, m_RestLength);
                bufferIndex += m_RestLength;
                Trace.WriteLine("m_Tegn: " + m_Tegn.ToString() + ", bufferIndex: " + bufferIndex.ToString() + "\tm_PrikLen: " + m_PrikLen.ToString() + "\tRest: " + m_RestLength.ToString());
                m_RestLength = 0;
            }
            m_Tegn = NextTegnElement();



            Trace.WriteLine("m_Tegn: " + m_Tegn.ToString() + ", bufferIndex: " + bufferIndex.ToString() + "\tm_PrikLen: " + m_PrikLen.ToString());

            // Whole slots are written while a full slot still fits before the last one. At 30 wpm
            // a slot is 1764 samples, so a first 44100-sample fill writes a 1764 rest, then slots
            // at 1764 through 40572, exits at 42336 and writes the last 1764 as a start.
            while (bufferIndex < soundBufferLen - m_PrikLen)
            {
                switch (m_Tegn)
                {
                    // The slices are copied whole here, so each must be exactly m_PrikLen long to
                    // fill its slot.
                    case '4': Array.Copy(m_PrikBuffer, 0, soundBuffer, bufferIndex, m_PrikBuffer.Length); break;
                    case '1': Array.Copy(m_StregStartBuffer, 0, soundBuffer, bufferIndex, m_StregStartBuffer.Length); break;
                    case '2': Array.Copy(m_StregMidteBuffer, 0, soundBuffer, bufferIndex, m_StregMidteBuffer.Length); break;
                    case '3': Array.Copy(m_StregSlutBuffer, 0, soundBuffer, bufferIndex, m_StregSlutBuffer.Length); break;
                    case ' ': Array.Copy(m_PauseBuffer, 0, soundBuffer, bufferIndex, m_PauseBuffer.Length); break;
                    case ';': Array.Copy(m_PauseBuffer, 0, soundBuffer, bufferIndex, m_PauseBuffer.Length); status = false; break;
                }
                bufferIndex += m_PrikLen;
                // Once the terminator is reached m_Tegn is no longer advanced, so every remaining
                // slot is pause and status stays false; any other element sets status back to
                // true.
                if (m_Tegn != m_Sluttegn)
                {
                    m_Tegn = NextTegnElement();
                    Trace.WriteLine("m_Tegn: " + m_Tegn.ToString() + ", bufferIndex: " + bufferIndex.ToString() + ", m_PrikLen: " + m_PrikLen.ToString());
                    status = true;
                }
            }



            // The space left is at most one slot; BeregnStart records how much of m_Tegn fits so
            // the next call can write the rest.
            if (bufferIndex < soundBufferLen)
            {
                BeregnStart(bufferIndex, soundBufferLen);
                Trace.WriteLine("m_Tegn: " + m_Tegn.ToString() + ", bufferIndex: " + bufferIndex.ToString() + "\tStart: " + m_StartLength.ToString());

                short[] startBuffer = new short[m_StartLength];
                switch (m_Tegn)
                {
                    case '4': Array.Copy(m_PrikBuffer, 0, startBuffer, 0, m_StartLength); break;
                    case '1': Array.Copy(m_StregStartBuffer, 0, startBuffer, 0, m_StartLength); break;
                    case '2': Array.Copy(m_StregMidteBuffer, 0, startBuffer, 0, m_StartLength); break;
                    case '3': Array.Copy(m_StregSlutBuffer, 0, startBuffer, 0, m_StartLength); break;
                    case ' ': Array.Copy(m_PauseBuffer, 0, startBuffer, 0, m_StartLength); break;
                    // A block that ends in the start of the terminator also returns false.
                    case ';': Array.Copy(m_PauseBuffer, 0, startBuffer, 0, m_StartLength); status = false; break;
                }
                Array.Copy(startBuffer, 0, soundBuffer, bufferIndex, m_StartLength);
                startBuffer = null;
                bufferIndex += m_StartLength;
                Trace.WriteLine("m_Tegn: " + m_Tegn.ToString() + ", bufferIndex: " + bufferIndex.ToString() + ", m_PrikLen: " + m_PrikLen.ToString() + "\tStart: " + m_StartLength.ToString());
            }
            if(bufferIndex != soundBufferLen)
            {
                return status;
                }
            return status;
        }

        private void BeregnStart(int bufferIndex, int maxPosition)
        {
            m_StartLength = maxPosition - bufferIndex;
        }

        /// <summary>
        /// Beregn hvor lang den rest der skal kopieres ind er ud fra den del der er tilbage fra 
        /// forrige omgang
        /// </summary>
        /// <param name="soundBufferLen">Halvdelen af bufferens længde</param>
        private void BeregnRest(int soundBufferLen)
        {
            m_RestLength = 0;
            // With 1764-sample slots, a 1000-sample start gives a rest of 764 and a full-slot
            // start gives 0, while the 0 set at a fresh start gives a whole 1764-sample slot.
            m_RestLength = m_PrikLen - m_StartLength;
            // Capped so that a block shorter than the rest is not overrun.
            if (m_RestLength > soundBufferLen) m_RestLength = soundBufferLen;
            Trace.WriteLine(string.Format("m_RestLength: {0}. ", m_RestLength));
        }

        /// <summary>
        /// Oversæt tekst til morse
        /// </summary>
        /// <param name="tekst">Tekst til oversættelse i ASCII</param>
        /// <returns>Oversættelsesresultatet som en StringBuilder</returns>
        public StringBuilder TekstTilMorse(string tekst)
        {
            // Each source character becomes its GetMorse pattern followed by gap markers. The
            // replacements at the end turn '.' into '4 ' and '-' into '123 ', so ".-" becomes "4
            // 123 ", with one slot of silence after every dot or dash.
            StringBuilder bitMapString = new StringBuilder();
            bitMapString.Length = 0;

            for (int tegnIndex = 0; tegnIndex < tekst.Length; tegnIndex++)
            {
                // A '<' with at least four characters from it, such as "<AR>", is looked up as one
                // prosign and the loop skips the other three; a '<' nearer the end is looked up
                // alone.
                if(tekst.Substring(tegnIndex, 1) == "<" && tegnIndex + 4 <= tekst.Length) // Skriv <AR>, som er et cw specialtegn med to bogstaver inde i
                {
                    bitMapString.Append(m_cwTegn.GetMorse(tekst.Substring(tegnIndex, 4)));
                    tegnIndex += 3;
                }
                else
                {
                    bitMapString.Append(m_cwTegn.GetMorse(tekst.Substring(tegnIndex, 1)));
                }
                // PadRight makes the marker m_farnsworth characters long but never shorter than
                // one, so 0 and 1 both give "#". Each '#' later becomes two pauses, which together
                // with the pause after the last dot or dash makes a 3-slot gap at 0 or 1 and a
                // 7-slot gap at 3.
                bitMapString.Append("#".PadRight(m_farnsworth, '#'));
            }
            // Twenty-one trailing pause slots come before the ';' end marker.
            bitMapString.Append("                     ;");
            // Each '/' and each '#' become two pause slots.
            bitMapString = bitMapString.Replace("/", "  ");
            bitMapString = bitMapString.Replace("#", "  ");
            bitMapString = bitMapString.Replace(".", "4 ");
            bitMapString = bitMapString.Replace("-", "123 ");


            return bitMapString;
        }

        /// <summary>
        /// Returns the element at the read index and advances it; past the end of TegnElementer it
        /// returns ';', so a queue cleared by Stop plays as the terminator.
        /// </summary>
        public char NextTegnElement()
        {
            char tegnElementRetur = '\0';
            lock (lockObject)
            {
                if (m_morsetegnNr < m_TegnElementer.Length)
                {
                    tegnElementRetur = m_TegnElementer[m_morsetegnNr];
                }
                else
                {
                    tegnElementRetur = m_Sluttegn;
                }
            }
            // The index is advanced outside the lock; only the read of TegnElementer is guarded.
            m_morsetegnNr++;
            return tegnElementRetur;
        }

        public void OnEnded(EventArgs e)
        {
            // TxEnded is raised on whichever thread called Stop.
            if (TxEnded != null)
            {
                TxEnded(this, e);
            }
        }


        /// <summary>
        /// Stopper alle prikkerne
        /// </summary>
        public void Stop()
        {
            // A playing buffer is stopped before Running is cleared, so the sound ends at once.
            if (m_SecondaryBuffer != null && running)
            {
                m_SecondaryBuffer.Stop();
                m_SecondaryBuffer.SetCurrentPosition(0);
            }
            Running = false;
            // Clearing under the lock means a concurrent NextTegnElement sees either the old queue
            // or an empty one, which yields the terminator.
            lock (lockObject)
            {
                if (TegnElementer != null)
                {
                    TegnElementer.Length = 0;
                }
            }
            m_Tegn = '\0';

            OnEnded(EventArgs.Empty);
        }

        /// <summary>
        /// WaveEx returnerer en WaveFormat
        /// </summary>
        WaveFormat WaveEx(int Hz, short Channels, short BITS)
        {
            // For one channel of 16 bits at 44100 Hz this gives a BlockAlign of 2 bytes and an
            // AverageBytesPerSecond of 88200.
            WaveFormat WF = new WaveFormat();
            WF.FormatTag = WaveFormatTag.Pcm;
            WF.Channels = Channels;
            WF.SamplesPerSecond = Hz;
            WF.BitsPerSample = BITS;
            WF.BlockAlign = (short)(Channels * BITS / 8);
            WF.AverageBytesPerSecond = WF.SamplesPerSecond * WF.BlockAlign;
            return WF;
        }

        /// <summary>
        /// Denne metode opretter en DirectSound-buffer, gemmer denne i m_SecondaryBuffer (type SecondaryBuffer), 
        /// og danner lydstykkerne for prik, streg og pause.
        /// </summary>
        /// <param name="owner">Handle på vinduet der ejer lyden</param>
        public void CreateStreamingBuffer(IntPtr owner)
        {
            m_SecondaryBuffer = null;

            WaveFormat waveFormat = WaveEx(m_sampleRate, m_channels, m_bits);

            // This runs at each playback start, so wpm, tone and volume from the latest
            // CWSendTekst take effect here, and the dot length is fixed before the sine and the
            // slices are built.
            m_PrikLen = BeregnPrikLen(waveFormat);

            if (m_device != null)
            {
                m_device.Dispose();
            }
            // A new device is made for each start after any earlier one is disposed, and the
            // Priority cooperative level ties it to the owner window handle.
            m_device = new Device();
            m_device.SetCooperativeLevel(owner, CooperativeLevel.Priority);


            BufferDescription bufferDescription = GetBufferDescription(waveFormat);


            m_SecondaryBuffer = new SecondaryBuffer(bufferDescription, m_device);

            SetNotificationPositions(m_SecondaryBuffer, bufferDescription);


            // SinGenerator must run before Danbuffere, which slices m_GrundBuffer.
            SinGenerator(m_PrikLen);
            Danbuffere();
        }

        private void SetNotificationPositions(SecondaryBuffer directSoundBuffer, BufferDescription bufferDescription)
        {
            Notify n = new Notify(directSoundBuffer);


            // Events from an earlier start are disposed before new ones replace them.
            if (fillEvent[0] != null)
            {
                fillEvent[0].Dispose();
                fillEvent[1].Dispose();
            }
            fillEvent[0] = new AutoResetEvent(false);
            fillEvent[1] = new AutoResetEvent(false);

            posNotify = new BufferPositionNotify[m_soundBufferDele];
            posNotify[0] = new BufferPositionNotify();
            // Offsets are the last byte of each half: 44099 and 88199 for the 88200-byte buffer.
            posNotify[0].Offset = (bufferDescription.BufferBytes / m_soundBufferDele) - 1;
            posNotify[0].EventNotifyHandle = fillEvent[0].Handle;

            posNotify[1] = new BufferPositionNotify();
            posNotify[1].Offset = bufferDescription.BufferBytes - 1;
            posNotify[1].EventNotifyHandle = fillEvent[1].Handle;

            n.SetNotificationPositions(posNotify, m_soundBufferDele);
        }

        /// <summary>
        /// Returnerer BufferDescription
        /// </summary>
        BufferDescription GetBufferDescription(WaveFormat waveFormat)
        {
            BufferDescription bufferDescription = new BufferDescription(waveFormat);
            // One second of audio: 88200 bytes, or 44100 samples.
            bufferDescription.BufferBytes = waveFormat.AverageBytesPerSecond;
            // ControlPositionNotify is needed for the Notify object, GetCurrentPosition2 asks for
            // the more accurate play cursor, and GlobalFocus keeps the sound audible when the
            // owner window loses focus.
            bufferDescription.Flags = BufferDescriptionFlags.GetCurrentPosition2 |
                                      BufferDescriptionFlags.ControlPositionNotify |
                                      BufferDescriptionFlags.GlobalFocus;

            bufferDescription.ControlVolume = false;
            return bufferDescription;
        }


        private int BeregnPrikLen(WaveFormat waveFormat)
        {
            // (sampleRate * 1200 / wpm) / 1000 ==>>> (sampleRate * 12 / wpm) / 10
            int prikLen = (waveFormat.SamplesPerSecond * 12 / m_wpm) / 10;

            //Gør længden 0 modulo 4
            prikLen = ((prikLen + 3) / 4) * 4;

            return prikLen;
        }

        /// <summary>
        /// Tegner en sinus
        /// </summary>
        /// <param name="prikLen">Prikkens længde</param>
        private void SinGenerator(int prikLen)
        {
            // At 800 Hz and 44100 Hz the step is about 0.114 radians, close to 55 samples per
            // cycle.
            double Wi = 2.0 * Math.PI * m_tone / m_sampleRate;
            double c1 = 2.0 * Math.Cos(Wi);

            // Three slots long so that a dash's start, middle and end slices come from consecutive
            // samples and the tone runs on without a phase jump across the dash.
            m_GrundBuffer = new short[prikLen * 3]; // den skal længere før bit, så den kan hakke over bagi
            // Index 0 keeps its default 0 and index 2 is overwritten by the loop, so the seeds are
            // y[0] = 0 and y[1] = -volume * sin(w), giving samples close to -volume * sin(n*w). A
            // volume above 32767 does not fit a short sample.
            m_GrundBuffer[1] = (short)(m_volume * (-Math.Sin(Wi)));
            m_GrundBuffer[2] = 0;
            // The recurrence y[n] = 2cos(w)y[n-1] - y[n-2] produces a sine from the two seed
            // samples, with m_volume as its amplitude.
            for (int pos = 2; pos < m_GrundBuffer.Length; ++pos)
                m_GrundBuffer[pos] = (short)(c1 * m_GrundBuffer[pos - 1] - m_GrundBuffer[pos - 2]);
        }




        /// <summary>
        /// Danner lydstykkerne for prik, stregens start, midte og slut samt pause
        /// </summary>
        internal void Danbuffere()
        {
            m_PrikBuffer = null;
            m_StregStartBuffer = null;
            m_StregMidteBuffer = null;
            m_StregSlutBuffer = null;
            m_PauseBuffer = null;

            // Each slice is one slot long. The dot and the dash start both take the first slot of
            // the sine, the middle and end take the second and third, and the pause stays all
            // zero.
            m_PrikBuffer = new short[m_PrikLen];
            m_StregStartBuffer = new short[m_PrikLen];
            m_StregMidteBuffer = new short[m_PrikLen];
            m_StregSlutBuffer = new short[m_PrikLen];
            m_PauseBuffer = new short[m_PrikLen];

            Array.Clear(m_PrikBuffer, 0, m_PrikLen);
            Array.Copy(m_GrundBuffer, 0, m_PrikBuffer, 0, m_PrikLen);

            Array.Clear(m_StregStartBuffer, 0, m_PrikLen);
            Array.Copy(m_GrundBuffer, 0, m_StregStartBuffer, 0, m_PrikLen);

            Array.Clear(m_StregMidteBuffer, 0, m_PrikLen);
            Array.Copy(m_GrundBuffer, m_PrikLen, m_StregMidteBuffer, 0, m_PrikLen);

            Array.Clear(m_StregSlutBuffer, 0, m_PrikLen);
            Array.Copy(m_GrundBuffer, m_PrikLen * 2, m_StregSlutBuffer, 0, m_PrikLen);

            Array.Clear(m_PauseBuffer, 0, m_PrikLen);


            // Fades span 25 samples, about 0.57 ms at 44100 Hz.
            int prickFadeFraction = 25;
            long posData = 0;

            // Linear fade-in on the dot and on the dash start: sample 0 is scaled to 0 and sample
            // 24 to 24/25 of its value.
            for (; posData < prickFadeFraction; ++posData)
            {
                m_StregStartBuffer[posData] = (short)((m_StregStartBuffer[posData] * posData) / prickFadeFraction);
                m_PrikBuffer[posData] = (short)((m_PrikBuffer[posData] / prickFadeFraction) * posData);
            }

            posData = m_PrikLen - prickFadeFraction;

            // Fade-out over the dot's last 25 samples, scaled from 25/25 down to 1/25; with
            // 1764-sample slots this covers samples 1739 to 1763.
            for (; posData < m_PrikLen; ++posData)
            {
                m_PrikBuffer[posData] = (short)((m_PrikBuffer[posData] / prickFadeFraction) * (m_PrikLen - posData));
            }




            // Only the dash end fades out and only the dash start fades in, so the three dash
            // slices join into one tone without dips.
            posData = m_PrikLen - prickFadeFraction;
            for (; posData < m_PrikLen; ++posData)
            {
                m_StregSlutBuffer[posData] = (short)((m_StregSlutBuffer[posData] / prickFadeFraction) * (m_PrikLen - posData));
            }
        }


        public void Dispose()
        {
            // This stops the playback loop at its next check, and the thread is waited for before
            // the sound objects are disposed.
            Running = false;
            if (cwTx != null)
            {
                cwTx.Join();
            }
            if (m_SecondaryBuffer != null)
            {
                m_SecondaryBuffer.Dispose();
            }
            if (m_device != null)
            {
                m_device.Dispose();
            }
        }
    }
}
