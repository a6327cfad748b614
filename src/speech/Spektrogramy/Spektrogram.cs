/*
 * Builds a short-valued magnitude spectrogram from audio samples, then offers in-place passes that
 * rescale, smooth, warp or differentiate it, plus readers that turn it into per-frame curves, a
 * per-bin profile or a byte image. The constructor slices the samples into evenly spaced frames,
 * windows each one, transforms it with Fourier.fftMag and stores half the bins per frame. Every
 * later method reads the shared Spektro matrix, and each modifying pass either writes it in place
 * or swaps in a new matrix of the same size. The order of passes therefore matters, because each
 * pass works on the previous pass's output.
 */
using System;

namespace DORDANOR.speech.Spektrogramy
{
	/// <summary>
	/// Rows of Spektro are time frames and columns are frequency bins; no method changes either
	/// dimension after construction.
	/// </summary>
	[System.Serializable]
	public class Spektrogram
	{
		/// <summary>
		/// Requested frame count, which equals the row count of Spektro.
		/// </summary>
		private int Dlugosc;
		private int Power2;
		/// <summary>
		/// Indexed [frame, bin], holding Power2/2 bins per frame.
		/// </summary>
		private short [,] Spektro;

		public Spektrogram(short[] PlikIn,int DlugoscIn,int Power2In,double skalowanie)
		{
			Dlugosc=DlugoscIn;
			Power2=Power2In;
			short [,] Spektro=new short[DlugoscIn,Power2In/2];

			// Frame starts are spread evenly over the input: 16000 samples and DlugoscIn=100 give
			// one frame every 160.0 samples. Frames stop before the final Power2In samples, so the
			// last rows can stay zero.
			double DlugoscPrzesuniecia=((double)PlikIn.Length)/((double)DlugoscIn);
			
			Fourier f=new Fourier();
			int t=0;
			


			for (double i=0;i<PlikIn.Length-Power2In;i+=DlugoscPrzesuniecia)
			{
				float[] Tmp=new float[Power2In];
				float[] Temp2;
				float[] Temp3;

				int MaxGlosnosc=0;
				for (int j=0;j<Power2In;j++)
				{
					// With skalowanie above 1 a frame reads past Power2In samples, so indexes
					// beyond the input are skipped and leave zeros in the frame.
					if (j*skalowanie+i<PlikIn.Length)
					{
						MaxGlosnosc=Math.Max(MaxGlosnosc,Math.Abs(PlikIn[(int)(j*skalowanie+i)]));
						Tmp[j]=PlikIn[(int)(j*skalowanie+i)];
					}
				}
				Temp3=new float[Tmp.Length];
				// Frames whose peak absolute sample is 10 or less skip the transform and keep an
				// all-zero row.
				if (MaxGlosnosc>10)
				{
					Temp2=oknoHamminga(Tmp);

					Temp3=f.fftMag(Temp2);
				};

				for (int j=0;j<Power2In/2;j++)
					if (t<DlugoscIn)
						Spektro[t,j]=(short)(Temp3[j]/2);
				t++;
			}
			
			this.Spektro=Spektro;

		}

		/// <summary>
		/// Warps bins in place toward lower source bins. For bin h of H with p=h/H, the source is
		/// h·(0.4·(2p−p^1.5)+0.4), between 0.4h and 0.8h. Walking from the top down means every
		/// source bin is read before it is overwritten. Bin 0 is never rewritten. Example: H=256,
		/// h=128 gives p=0.5, factor ≈0.659, source bin 84.
		/// </summary>
		public void MelowaTransformacjaIWyciencieNiskich()
		{
			for (int dlugosc=0;dlugosc<Spektro.GetLength(0);dlugosc++)
			{
				for (int wysokosc=Spektro.GetLength(1)-1;wysokosc>0;wysokosc--)
				{
					double ProcHeight=(double)wysokosc/(double)(Spektro.GetLength(1));
					Spektro[dlugosc,wysokosc]=Spektro[dlugosc,Math.Max((int)(wysokosc*(0.4*(-Math.Pow(ProcHeight,1.5)+2*ProcHeight)+0.4)),0)];
				}
			}
			
		}

		public void wytnijNiskie(float Wspolczynnik)
		{
			short [,] Spektro=new short[this.Spektro.GetLength(0),this.Spektro.GetLength(1)];
			for (int dlugosc=0;dlugosc<this.Spektro.GetLength(0);dlugosc++)
			{
				for (int wysokosc=0;wysokosc<this.Spektro.GetLength(1);wysokosc++)
				{
					// y divides the bin index by the frame count, not by the bin count.
					float y=(float)wysokosc/Dlugosc;
					// Multiplier is atan(y) plus (1−π/4)/Wspolczynnik, so bin 0 is scaled by about
					// 0.215/Wspolczynnik and higher bins rise with atan.
					Spektro[dlugosc,wysokosc]=(short)((this.Spektro[dlugosc,wysokosc]*(Math.Atan(y)+((float)(1-Math.Atan(1))/Wspolczynnik))));
				}
			}
			this.Spektro=Spektro;
		}

		private float[] skalaMeltowa(float[] wejscie)
		{
			float[] wyjscie=new float[wejscie.Length];

			for (int i=0, WciecieDolabeString=wejscie.Length;i<WciecieDolabeString;i++)
			{
				// Treats the index i as a frequency and takes the mel value 1127.0148·ln(1+i/700)
				// as the source index, so i=700 reads bin 781. Targets past the end stay zero.
				float j=1127.0148F*(float)Math.Log(1+(float)i/(float)(700));
				if (j<wejscie.Length)
					wyjscie[i]=wejscie[(int)j];
			}
			return wyjscie;
		}

		private float[] oknoHamminga(float[] wejscie)
		{
			float[] wyjscie=new float[wejscie.Length];
			int N=wejscie.Length;
			float d=(float)2*(float)Math.PI;

			for (int i=0;i<N;i++)
			{
				// Weights each sample by 0.54 − 0.46·cos of its phase across the frame, which
				// tapers the frame edges before the transform.
				wyjscie[i]=(float)((0.54-0.46*Math.Cos((d)*(i-1)/(N-1)))*wejscie[i]);
			}
			return wyjscie;
		}

		/// <summary>
		/// Moving average along time with a window of 2·Promien rows, where Promien is the bin
		/// count divided by JakaCzescNaPromien. The first and last Promien rows of the result stay
		/// zero.
		/// </summary>
		public void WygladzWPionie(int JakaCzescNaPromien)
		{
			int Promien=this.Spektro.GetLength(1)/ JakaCzescNaPromien;
			int[] Suma=new int[this.Spektro.GetLength(1)];
			short[,] Spektro=new short[this.Spektro.GetLength(0),this.Spektro.GetLength(1)];
			for (int t=0;t<Promien*2;t++)
			{
				for (int i=0;i<Suma.Length;i++)
					Suma[i]=Suma[i]+this.Spektro[t,i];
			}

			// For row i the running sum covers rows i−Promien to i+Promien−1; after writing, row
			// i+Promien is added and row i−Promien dropped, which keeps the window aligned for
			// i+1.
			for (int i=Promien;i<this.Spektro.GetLength(0)-Promien;i++)
			{
				for (int p=0;p<Suma.Length;p++)
				{
					Spektro[i,p]=(short)(Suma[p]/(Promien*2));
				}
				for (int t=0;t<Suma.Length;t++)
				{
					Suma[t]=Suma[t]+this.Spektro[i+Promien,t];
					Suma[t]=Suma[t]-this.Spektro[i-Promien,t];
				}

			}
			this.Spektro=Spektro;
		}

		/// <summary>
		/// The same running window applied across bins within each frame. Promien comes from the
		/// bin count, and the divisor 8·Promien yields a quarter of the window mean.
		/// </summary>
		public void WygladzWPoziomie(int JakaCzescNaPromien)
		{
			int Promien=this.Spektro.GetLength(1)/ JakaCzescNaPromien;
			int[] Suma=new int[this.Spektro.GetLength(0)];
			short[,] Spektro=new short[this.Spektro.GetLength(0),this.Spektro.GetLength(1)];
			for (int t=0;t<Promien*2;t++)
			{
				for (int i=0;i<Suma.Length;i++)
					Suma[i]=Suma[i]+this.Spektro[i,t];
			}

			for (int i=Promien;i<this.Spektro.GetLength(1)-Promien;i++)
			{
				for (int p=0;p<Suma.Length;p++)
				{
					Spektro[p,i]=(short)(Suma[p]/(Promien*8));
				}
				for (int t=0;t<Suma.Length;t++)
				{
					Suma[t]=Suma[t]+this.Spektro[t,i+Promien];
					Suma[t]=Suma[t]-this.Spektro[t,i-Promien];
				}

			}
			this.Spektro=Spektro;
		}

		/// <summary>
		/// For each interior cell, averages absolute differences to 8·Promien points on a circle of
		/// radius Promien. Cells within Promien+1 of any edge come out zero.
		/// </summary>
		public void PochodneSpektrogramu(int Promien)
		{
			short[,] Spektro=new short[this.Spektro.GetLength(0),this.Spektro.GetLength(1)];
			long SrednieNapiecie=0;
			for (int i=Promien+1;i<this.Spektro.GetLength(0)-1-Promien;i++)
				for (int d=Promien+1;d<this.Spektro.GetLength(1)-1-Promien;d++)
				{
					SrednieNapiecie+=this.Spektro[i,d];
				}
			// Interior sum divided by the full matrix size, so this mean is slightly below the
			// true interior mean.
			double Mediana=(double)((double)SrednieNapiecie/
				(double)((this.Spektro.GetLength(0))*
				(this.Spektro.GetLength(1))));
			for (int i=Promien+1;i<this.Spektro.GetLength(0)-1-Promien;i++)
			{
				for (int d=Promien+1;d<this.Spektro.GetLength(1)-1-Promien;d++)
				{
					long Rozniconka=0;
					for (int p=0;p<Promien*8;p++)
					{
						double Kierunek=((double)p*2*Math.PI/((double)Promien*8));
						int odrzut=this.Spektro[(int)(i+Promien*(Math.Sin(Kierunek))),(int)(d+Promien*(Math.Cos(Kierunek)))];
						Rozniconka+=Math.Abs(this.Spektro[i,d]-odrzut);
					}
					// Equals 1000·meanDifference·Mediana/(value+1), so differences around quiet
					// cells are amplified relative to loud ones. meanDifference is an integer
					// quotient.
					Spektro[i,d]=(short)(20*(Rozniconka/(Promien*8))/((double)(0.02*(this.Spektro[i,d]+1))/(double)Mediana));
				}
			}

			this.Spektro=Spektro;
		}

		public short[] DajWykresZminaDzwi()
		{
			short[] energia=this.DajWykresEnergii();
			int MAx=0;
			for (int i=0;i<energia.Length;i++)
			{
				MAx+=energia[i];
			}
			MAx=MAx/Spektro.GetLength(0);
			short[] Out=new short[Spektro.GetLength(0)];



			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				long E=0;
				for (int w=0;w<Spektro.GetLength(1);w++)
				{
					// Each bin is weighted by its distance from the middle bin, so energy far from
					// the centre in either direction scores highest.
					E+=Math.Abs((w-Spektro.GetLength(1)/2)*Spektro[t,w]/(Spektro.GetLength(1)));

				}
				Out[t]=(short)(E/(10*Spektro.GetLength(1)));
			}
			return Out;


		}

		/// <summary>
		/// Splits bins into IlePodzilow bands and scales each band so its mean over all frames
		/// becomes WartoscOczekiw, clamped to 32767. Bands not strictly inside the cut limits get a
		/// zero multiplier and are silenced. Example: 256 bins, 8 bands of 32, IleOdDoluWyciac=1:
		/// bands starting at 0 and 32 are zeroed because the test is strict.
		/// </summary>
		public void ZnormalizujSpektrWPoziomie(int WartoscOczekiw,int IlePodzilow,int IleOdGoryWyciac,int IleOdDoluWyciac)
		{
			int DlWPodziale=Spektro.GetLength(1)/IlePodzilow;

			for (int wy=0;wy<Spektro.GetLength(1);wy+=DlWPodziale)
			{
				long Sum=0;
				for (int d=0;d<DlWPodziale;d++)
				{
					for (int i=0;i<Spektro.GetLength(0);i++)
					{
						if (wy+d<Spektro.GetLength(1))
							Sum+=this.Spektro[i,wy+d];
					}
				}
				double multip=0;
				if (wy>IleOdDoluWyciac*DlWPodziale &&
					wy<Spektro.GetLength(1)-IleOdGoryWyciac*DlWPodziale)
					multip=(double)((double)WartoscOczekiw/((double)Sum/(double)(Spektro.GetLength(0)*DlWPodziale)));
				for (int temp=0;temp<DlWPodziale;temp++)
				{
					for (int i=0;i<Spektro.GetLength(0);i++)
					{
						if (wy+temp<Spektro.GetLength(1))
						Spektro[i,wy+temp]=(short)Math.Min(multip*(double)Spektro[i,wy+temp],
							32767);
					}
				}
			}

		}

		/// <summary>
		/// Groups frames into blocks and first finds the quietest block mean. It then scales each
		/// block to a mean of WartoscOczekiw when its mean exceeds OdIleWyciszyc times that
		/// minimum, and zeroes it otherwise. The loop bound leaves the last full block and any
		/// remainder untouched, so 100 rows in 10 blocks leaves rows 90–99 as they were.
		/// </summary>
		public void ZnormalizujSpektrWPionie(int WartoscOczekiw,int IlePodzilow,int OdIleWyciszyc)
		{
			double MaxGlosnosc=1000000000000000000;
			int DlWPodziale=Spektro.GetLength(0)/IlePodzilow;
			for (int wy=0;wy<Spektro.GetLength(0)-DlWPodziale;wy+=DlWPodziale)
			{
				long Sum=0;
				for (int temp=0;temp<DlWPodziale;temp++)
				{
					for (int i=0;i<Spektro.GetLength(1);i++)
					{
						Sum+=this.Spektro[wy+temp,i];
					}
				}
				MaxGlosnosc=Math.Min((double)((double)Sum/(double)(Spektro.GetLength(1)*DlWPodziale)),MaxGlosnosc);
			}
			for (int wy=0;wy<Spektro.GetLength(0)-DlWPodziale;wy+=DlWPodziale)
			{
				long Sum=0;
				for (int d=0;d<DlWPodziale;d++)
				{
					for (int i=0;i<Spektro.GetLength(1);i++)
					{
						Sum+=this.Spektro[wy+d,i];
					}
				}
				
				double mp=(double)((double)Sum/(double)(Spektro.GetLength(1)*DlWPodziale));
				double multip=0;
				if (mp>MaxGlosnosc*OdIleWyciszyc)
					multip=(double)((double)WartoscOczekiw/mp);
				for (int temp=0;temp<DlWPodziale;temp++)
				{
					for (int tempII=0;tempII<Spektro.GetLength(1);tempII++)
					{
						Spektro[wy+temp,tempII]=(short)Math.Min(multip*Spektro[wy+temp,tempII],
							32767);
					}
				}
			}
		}

		public short[] DajWykresEnergii()
		{
			short[] Wykres=new short[Spektro.GetLength(0)];
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				int Suma=0;
				for (int i=0;i<Spektro.GetLength(1);i++)
				{
					Suma+=Spektro[t,i];
				}
				// Per-frame mean over all bins, truncated.
				Wykres[t]=(short)(Suma/(Spektro.GetLength(1)));
			}
			return Wykres;
		}		
		
		public short[] DajWykresEnergiiZWycinciemZDolu()
		{
			short[] Wykres=new short[Spektro.GetLength(0)];
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				int Suma=0;
				// Skips the lowest third of bins and weights the rest by 10·i/binCount, so higher
				// bins dominate.
				for (int i=Spektro.GetLength(1)/3;i<Spektro.GetLength(1);i++)
				{
					Suma+=10*Spektro[t,i]*i/(Spektro.GetLength(1));
				}
				Wykres[t]=(short)Math.Abs(Suma/(Spektro.GetLength(1)));
			}
			return Wykres;
		}

		public byte[,] ZwrocSpektr()
		{
			byte[,] Spek=new byte[Spektro.GetLength(0),Spektro.GetLength(1)];
			// Starting at 1 keeps the divisor nonzero for an all-zero matrix, which then maps to
			// all zeros.
			int Max=1;
			
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				for (int f=0;f<Spektro.GetLength(1);f++)
				{
					Max=Math.Max(Spektro[t,f],Max);
				}
			}

			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				for (int f=0;f<Spektro.GetLength(1);f++)
				{
					// Scales by 256/Max, so the maximum itself maps to 256 and is clamped to 255.
					Spek[t,f]=(byte)Math.Min((int)(Spektro[t,f]/(double)((double)Max/256d)),255);
				}
			}

			return Spek;
		}

		/// <summary>
		/// Splats each cell over a Promien×Promien block with a cone weight (1 − min(distance,
		/// Promien/2)/(Promien/2))/Promien², using integer Promien/2. With Promien=4 the centre
		/// weight is 1/16 and the corners get 0. The last Promien rows and columns are never copied
		/// as sources.
		/// </summary>
		public void WygladzSpektrogram(int Promien,int IleRazy)
		{
				short[,] SpektroNowe=new short[Spektro.GetLength(0),Spektro.GetLength(1)];
				short[,] SpektroStare=new short[Spektro.GetLength(0),Spektro.GetLength(1)];
				
				for (int t=0;t<SpektroNowe.GetLength(0)-Promien;t++)
				{
					for (int f=0;f<SpektroNowe.GetLength(1)-Promien;f++)
					{
						SpektroStare[t,f]=Spektro[t,f];
					}
				}
				for (int t=0;t<SpektroNowe.GetLength(0)-Promien;t++)
				{
					for (int f=0;f<SpektroNowe.GetLength(1)-Promien;f++)
					{
						int WartSrodka=SpektroStare[t+Promien/2,f+Promien/2];

						for (int a=0;a<Promien;a++)
						{
							for (int b=0;b<Promien;b++)
							{
								double Odl=Math.Sqrt((((double)a-(double)(Promien/2))*((double)a-(double)(Promien/2)))+(((double)b-(double)(Promien/2))*((double)b-(double)(Promien/2))));
								double OdlPomnozonaPrzezStale=Math.Min(Odl,(double)(Promien/2))/(Promien/2);
								SpektroNowe[t+a,f+b]=(short)(SpektroNowe[t+a,f+b]+WartSrodka*(1-OdlPomnozonaPrzezStale)/(Promien*Promien));
							}
						}
					}
				}
				this.Spektro=SpektroNowe;
		}

		public void NormalizujSie(int WartoscOczekiwana)
		{
			// Histogram indexed by value, so every cell must lie between 0 and 32767.
			int[] Wartosci=new int[Int16.MaxValue+1];

			short[,] SpektroNoew=new short[Spektro.GetLength(0),Spektro.GetLength(1)];

			for (int k=0;k<SpektroNoew.GetLength(0);k++)
			{
				for (int p=0;p<SpektroNoew.GetLength(1);p++)
				{
					Wartosci[Spektro[k,p]]++;
				}
			}
			int Ile=0;
			int Suma2=0;
			int ToCoBylo=Spektro.GetLength(0)*Spektro.GetLength(1)*WartoscOczekiwana/100;
			// Ile ends one past the value at which the smallest WartoscOczekiwana percent of cells
			// is reached.
			while (Suma2<ToCoBylo)
			{
				Suma2+=Wartosci[Ile];
				Ile++;
			}

			double SpektraMnozniki=(double)((double)60/(Ile));


			long Suma=0;

			for (int k=0;k<SpektroNoew.GetLength(0);k++)
			{
				for (int p=0;p<SpektroNoew.GetLength(1);p++)
				{
					Suma+=Spektro[k,p];
				}
			}
			int Srednia=(int) (Suma/(Spektro.GetLength(0)*Spektro.GetLength(1)));
			double MnPoG=100d/(Srednia+1);

			for (int k=0;k<SpektroNoew.GetLength(0);k++)
			{
				for (int p=0;p<SpektroNoew.GetLength(1);p++)
				{
					// Averages two gains, 60/Ile and 100/(mean+1). Example: Ile=30 and mean=99
					// give (2.0+1.0)/2 = 1.5.
					SpektroNoew[k,p]=(short)(Spektro[k,p]*((SpektraMnozniki+MnPoG)/2.0));
				}
			}
			Spektro=SpektroNoew;
		}

		/// <summary>
		/// Per frame, moves a lower and an upper bin pointer toward each other until they meet and
		/// returns the meeting bin. This marks where the upper sum times StosunekGoryDoDolu
		/// balances the lower sum.
		/// </summary>
		public short[] JasnoscDzwieku(double StosunekGoryDoDolu)
		{
			short[] Dzwieki=this.DajWykresEnergii();
			int Srednia=0;
			for (int i=0;i<Dzwieki.Length;i++)
				Srednia+=Dzwieki[i];

			// A tenth of the mean frame energy, used as a head start for the lower sum so that
			// near-silent frames do not split at the very bottom.
			Srednia/=(Dzwieki.Length*10);

			short[] Zwraca=new short[Spektro.GetLength(0)];
			for (int i=0;i<Spektro.GetLength(0);i++)
			{
				int Gora=Spektro.GetLength(1)-1;
				int Dol=0;
				long SumaG=0;
				long SumaD=Srednia;


				while(Dol<Gora)
				{
					if (SumaG*StosunekGoryDoDolu>SumaD)
					{
						SumaD+=Spektro[i,Dol];
						Dol++;
					}
					else
					{
						SumaG+=Spektro[i,Gora];
						Gora--;
					}
				}
				Zwraca[i]=(short)Dol;
			}
			return Zwraca;
		}

		public void TransformujSie(short[] FunkcjaTransformujaca)
		{
			// A length mismatch ends the call with a DivideByZeroException before anything
			// changes.
			if (FunkcjaTransformujaca.Length!=this.Spektro.GetLength(0))
			{
				int zz=0;
				int XX=1/zz;
			}
			short[,] SpektroNoew=new short[Spektro.GetLength(0),Spektro.GetLength(1)];
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				// Output row t copies source row FunkcjaTransformujaca[t]. Entries of 0 or less,
				// or past the end, leave a zero row, so row 0 can never be a source.
				if (FunkcjaTransformujaca[t]>0 && FunkcjaTransformujaca[t]<FunkcjaTransformujaca.Length)
				for (int f=0;f<Spektro.GetLength(1);f++)
				{
					SpektroNoew[t,f]=Spektro[FunkcjaTransformujaca[t],f];
				}
			}
			Spektro=SpektroNoew;
		}

		public void gammaCorection(int stopien)
		{
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				for (int f=0;f<Spektro.GetLength(1);f++)
				{
					// Compressive curve v·32767/(v + 32767/stopien): zero stays zero, and v =
					// 32767/stopien maps to about half scale. Example: stopien=4 gives k=8191, and
					// v=8191 becomes 16383.
					Spektro[t,f]=(short)((double)Spektro[t,f]*(double)Int16.MaxValue/(double)(Spektro[t,f]+(Int16.MaxValue/stopien)));
				}
			}
		}

		public short[] DajWykresWyrazow(int ZIluCzesciBioreNajnizsza)
		{
			short[] Wykres=new short[Spektro.GetLength(0)];
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				int Suma=0;
				// Bins 10 up to half the bin count, weighted by (binCount−i)/binCount, so lower
				// bins count more.
				for (int i=10;i<Spektro.GetLength(1)/2;i++)
				{
					Suma+=Spektro[t,i]*(Spektro.GetLength(1)-i)/(Spektro.GetLength(1));
				}
				Wykres[t]=(short)((long)Suma/Spektro.GetLength(1));
			}
			return Wykres;
		}
		
		public short[] DajOdwrotnyWykresWyrazow(int ZIluCzesciBioreNajnizsza)
		{
			short[] Wykres=new short[Spektro.GetLength(0)];
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				int Suma=0;
				for (int i=10;i<Spektro.GetLength(1);i++)
				{
					// Bins from 10 to the top, weighted by i/binCount, which mirrors the previous
					// curve toward high bins.
					Suma+=Spektro[t,i]*(i)/(Spektro.GetLength(1));
				}
				Wykres[t]=(short)((long)Suma/Spektro.GetLength(1));
			}
			return Wykres;
		}

		public short[] DajFiltrMelowy(int Poczatek,int Koniec)
		{
			short[] Wykres=new short[Spektro.GetLength(0)];
			int SrodekFiltru=Poczatek+(Koniec-Poczatek)/2;
			int PromienFiltru=(Koniec-Poczatek)/2;
			for (int t=0;t<Spektro.GetLength(0);t++)
			{
				int Suma=0;
				for (int i=Poczatek;i<Koniec;i++)
				{
					// Weight is the distance from the band centre divided by the radius. The
					// centre bin contributes nothing and the band edges contribute most.
					Suma+=Math.Abs(SrodekFiltru-i)*Spektro[t,i]/(PromienFiltru);
				}
				Wykres[t]=(short)(Suma/PromienFiltru);
			}
			return Wykres;
		}
		
		public short[] ObwiedniaSpekrtogramuZGory(int JakiKawalekDlugosci,int odIle)
		{
			// Window length is binCount/(2·JakiKawalekDlugosci), and the threshold is odIle per
			// bin summed over that window.
			int dlKawalka=Spektro.GetLength(1)/(2*JakiKawalekDlugosci);
			short[] Wykres=new short[Spektro.GetLength(0)];
			int Glosniutki=odIle*dlKawalka;
			for (int pomiar=0;pomiar<Spektro.GetLength(0);pomiar++)
			{
				int SumaOknaInicjalizujaca=0;
				
				for (int pobudia=Spektro.GetLength(1)-1;pobudia>Spektro.GetLength(1)-1-dlKawalka;pobudia--)
				{
					SumaOknaInicjalizujaca+=Spektro[pomiar,pobudia];
				}
				int Wynik=0; //z defoltu nie znajdzie
				
				for (int pobudia=Spektro.GetLength(1)-1;pobudia>dlKawalka+1;pobudia--)
				{
					// Slides the window one bin downward. The first position whose sum exceeds the
					// threshold is recorded, and setting pobudia to 0 ends the scan.
					SumaOknaInicjalizujaca=SumaOknaInicjalizujaca+Spektro[pomiar,pobudia-(dlKawalka+1)]-Spektro[pomiar,pobudia];
					if (SumaOknaInicjalizujaca>Glosniutki)
					{
						Wynik=pobudia;
						pobudia=0;
					}
				}
				Wykres[pomiar]=(short)Wynik;
			}
			return Wykres;
		}

		public short[] ZwrocFFTwITymMiejscu(int miejsce)
		{
			short[] fft=new short[this.Spektro.GetLength(1)];
			for (int i=0;i<this.Spektro.GetLength(1);i++)
			{
				fft[i]=this.Spektro[miejsce,i];
			}
			return fft;
		}

		public short[] ZmianySpektrogramu(int promien)
			//Oblicza roznice energi spektrogramu "przed" i "po"
		{
			short[] Energie=this.DajWykresEnergii();
			int MAx=0;
			for (int i=0;i<Energie.Length;i++)
			{
				MAx+=Energie[i];
			}
			
			MAx=MAx/Spektro.GetLength(0);

			short[] Out=new short[Spektro.GetLength(0)];

			for (int i=promien;i<Out.Length-promien;i++)
			{
				long ZmianaTmp=0;
				for (int k=0;k<Spektro.GetLength(1);k++)
				{
					// Positive when the frames Promien before hold more energy than the frames
					// Promien after. The first and last promien entries stay zero.
					ZmianaTmp+=this.Spektro[i-promien,k]-Spektro[i+promien,k];
				}
				Out[i]=(short)(ZmianaTmp/(Spektro.GetLength(1)));
			}
			return Out;

		}

		public short[] ZmianySpektrogramuABS(int promien)
		{
			short[] Out=new short[Spektro.GetLength(0)];

			for (int i=promien;i<Out.Length-promien;i++)
			{
				long ZmianaTMP=0;
				for (int k=0;k<Spektro.GetLength(1);k++)
				{
					ZmianaTMP+=Math.Abs(this.Spektro[i-promien,k]-Spektro[i+promien,k]);
				}
				Out[i]=(short)(ZmianaTMP/(Spektro.GetLength(1)));
			}

			return Out;

		}

		public short[] ZwrocCharakrerystykeMikrofonu()
		{
			// Per-bin mean over all frames, accumulated in long to avoid overflow.
			long[] Zwraca=new long[Spektro.GetLength(1)];
			for (int i=0;i<Spektro.GetLength(0);i++)
			{
				for (int a=0;a<Spektro.GetLength(1);a++)
				{
					Zwraca[a]=Zwraca[a]+Spektro[i,a];
				}
			}
			short[] Zwraca2=new short[Zwraca.Length];
			for (int i=0;i<Zwraca.Length;i++)
			{
				Zwraca2[i]=(short)(Zwraca[i]/Spektro.GetLength(0));
			}
			return Zwraca2;
		}

		public void UstawCharakrerystykeDoWzorca(short[] charakterystykaWzorca)
		{
			short[] WykresMikrofonu=this.ZwrocCharakrerystykeMikrofonu();
			// Both the own profile and the pattern are passed through Wygladzacz before the ratio
			// is taken.
			ObrabiaczeWykresow.Wygladzacz w=new ObrabiaczeWykresow.Wygladzacz();
			WykresMikrofonu=w.WygladzaWykres(WykresMikrofonu,10,2);
			charakterystykaWzorca=w.WygladzaWykres(charakterystykaWzorca,10,2);
			double[] Roznica=new double[WykresMikrofonu.Length];
			for (int i=0;i<Roznica.Length;i++)
			{
				// Gain per bin is pattern/(own+1); the +1 keeps empty bins from dividing by zero.
				Roznica[i]=(double)(((double)charakterystykaWzorca[i])/(((double)WykresMikrofonu[i])+1));
			}

			for (int i=0;i<Spektro.GetLength(0);i++)
			{
				for (int a=0;a<Spektro.GetLength(1);a++)
				{
					// Every frame is multiplied column-wise by the same gain curve.
					this.Spektro[i,a]=(short)(this.Spektro[i,a]*Roznica[a]);
				}
			}
		}




		public int ZwrocDlugosc()
		{
			return Dlugosc;
		}
	}
}
